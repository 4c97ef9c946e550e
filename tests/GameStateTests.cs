/*
 * Drives a bare Game through its transitions and checks the state each one lands in. Pause toggles
 * between PLAYING and PAUSED, and the menu and settings return to the state they found. Dialogs,
 * even when nested, hand back the state from before the first one. A pan returns to AT_FLAG, as
 * does the end of a game-over pan, and a reset leaves MENU alone. The pause and pan events are
 * recorded in a list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's state machine, on its own: pause, menus, dialogs, pans and resets.
/// </summary>
public class GameStateTests
{
    [Fact]
    public void PausesMenusDialogsAndPansEachGiveBackTheStateTheyFound()
    {
        using (GameRun run = new GameRun())
        {
            Game game = new GameObject("Game").AddComponent<Game>();
            List<string> events = new List<string>();
            // The handlers are kept in locals so that the finally block can remove those same
            // delegates from the static events.
            Game.Pause pause = p => events.Add("pause " + p);
            Game.CameraPan pan = s => events.Add("pan " + s);
            Game.OnPause += pause;
            Game.OnCameraPan += pan;
            try
            {
                game.state = Game.State.AT_FLAG;
                // From AT_FLAG the first toggle gives PLAYING and raises pause False; the second
                // gives PAUSED and raises pause True.
                game.DoTogglePause();
                Assert.Equal(Game.State.PLAYING, game.state);
                game.DoTogglePause();
                Assert.Equal(Game.State.PAUSED, game.state);
                Assert.Equal(new[] { "pause False", "pause True" }, events);

                game.DoToggleMenu();
                // A pause toggle while in MENU does not change the state.
                game.DoTogglePause();
                Assert.Equal(Game.State.MENU, game.state);
                game.DoToggleSettings();
                Assert.Equal(Game.State.SETTINGS, game.state);
                game.DoToggleSettings();
                game.DoToggleMenu();
                // Closing settings and then the menu goes back to PAUSED, the state from before
                // the menu opened.
                Assert.Equal(Game.State.PAUSED, game.state);

                // A dialog that opens the next one still gives back the first state.
                game.ShowDialog(true);
                // A second dialog opened over the first still hands back PAUSED when it closes.
                game.ShowDialog(true);
                game.ShowDialog(false);
                Assert.Equal(Game.State.PAUSED, game.state);
                game.ShowDialog(true);
                game.ShowDialog(false);
                game.ShowDialog(true);
                game.ShowDialog(false);
                Assert.Equal(Game.State.PAUSED, game.state);

                events.Clear();
                // Without the flag the state stays PAUSED, though the event list below shows that
                // pan True is still raised.
                game.StartCameraPan(false);
                Assert.Equal(Game.State.PAUSED, game.state);
                game.StartCameraPan(true);
                Assert.Equal(Game.State.CAMERA_PAN, game.state);
                // The end of a pan lands on AT_FLAG and raises pan False.
                game.EndCameraPan();
                Assert.Equal(Game.State.AT_FLAG, game.state);
                Assert.Equal(new[] { "pan True", "pan True", "pan False" }, events);

                game.state = Game.State.GAME_OVER;
                game.GameOverPanFinished();
                Assert.Equal(Game.State.AT_FLAG, game.state);
                game.state = Game.State.MENU;
                // A reset from MENU keeps the state at MENU.
                game.DoReset(true);
                Assert.Equal(Game.State.MENU, game.state);
            }
            finally
            {
                Game.OnPause -= pause;
                Game.OnCameraPan -= pan;
            }
        }
    }
}
