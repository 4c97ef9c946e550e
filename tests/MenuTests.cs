/*
 * Drives a game run through the pause, menu and settings screens and checks state, camera and
 * layout after each click or key. Each test opens a GameRun at area seed 345355 and steers it with
 * named button clicks and Escape presses. After a transition it waits 0.6 s so the slide
 * animations finish before positions are read. The second test rides away from the last flag and
 * checks that confirming the reset dialog puts the board back at the flag and sets energy to 40.
 * Both tests end by asserting that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void GoStopAndEscapePauseTheMenuShowsTheMoonSettingsSlideInAndEscapeQuits()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Menu menu = GameRun.Find<Menu>();
            Camera camera = Camera.main;
            run.Ride();
            // A second of riding puts the game in its playing state, so the GO button already
            // reads STOP.
            run.Wait(1f);
            Assert.True(run.ScreenShows("GO Button Label: STOP"));
            Assert.Equal(Menu.PLAYING_POSITON, menu.menuParentRectTransform.anchoredPosition.y);

            // The pause takes effect on the click itself, so the state is asserted before the
            // wait, and the label only after it.
            run.Click("GO Button");
            Assert.Equal(Game.State.PAUSED, GameRun.State);
            run.Wait(0.6f);
            Assert.True(run.ScreenShows("GO Button Label: GO"));
            Steering steering = GameRun.Find<Steering>();
            // While paused, the camera sits about 3 units above the steering object, within 0.5,
            // and draws every layer except the board's.
            Assert.True(Vector3.Distance(camera.transform.position, steering.transform.position + Vector3.up * 3f) < 0.5f);
            Assert.Equal(~World.BOARD_LAYER_MASK, camera.cullingMask);

            // Escape from pause opens the menu. The camera then pitches to near 270°, looking
            // straight down, and draws only the moon UI and sky layers.
            run.Key(KeyCode.Escape);
            Assert.Equal(Game.State.MENU, GameRun.State);
            run.Wait(0.6f);
            Assert.InRange(camera.transform.eulerAngles.x, 265f, 275f);
            Assert.Equal(World.MOON_UI_LAYER_MAYSK | World.SKY_LAYER_MASK, camera.cullingMask);
            Assert.True(GameRun.Find<MoonUI>().GetComponent<Renderer>().enabled);
            Assert.Equal(0f, menu.menuParentMoonRectTransform.anchoredPosition.y);
            Assert.True(run.ScreenShows("Travel Button Label: TRAVEL HERE"));

            run.Click("Settings Button");
            Assert.Equal(Game.State.SETTINGS, GameRun.State);
            run.Wait(0.6f);
            Assert.Equal(0f, menu.settingsParentRectTransform.anchoredPosition.y);
            Assert.False(menu.menuParentMoonRectTransform.gameObject.activeSelf);
            // On the settings screen Escape quits, and the quit call is read back from run.log.
            run.Key(KeyCode.Escape);
            Assert.Contains("Application.Quit", run.log);

            run.Click("Settings Close Button");
            run.Wait(0.6f);
            Assert.Equal(Game.State.MENU, GameRun.State);
            run.Click("Menu Close Button");
            run.Wait(0.6f);
            Assert.Equal(Game.State.PAUSED, GameRun.State);
            // A culling mask of -1 has every bit set, so all layers are drawn again once the menu
            // closes back to pause.
            Assert.Equal(-1, camera.cullingMask);
            run.Key(KeyCode.Escape);
            Assert.Equal(Game.State.MENU, GameRun.State);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheMenusLastFlagButtonTakesTheBoardBackToTheFlag()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Steering steering = GameRun.Find<Steering>();
            run.Ride();
            run.Wait(2f);
            // The board has moved more than 10 units away, so the later check that it is within 1
            // unit shows a real move back.
            Assert.True(Vector3.Distance(steering.transform.position, World.instance.lastFlag.transform.position) > 10f);
            run.Click("GO Button");
            run.Click("Menu Button");
            run.Wait(0.6f);
            run.Click("Reset Button");
            Assert.Equal(Game.State.DIALOG, GameRun.State);
            // The dialog text can arrive after the state changes, so the test polls for language
            // text 26 before it confirms with button 1.
            Assert.True(run.Until(() => Dialog.instance.dialogText.text == Language.GetText(26), 3f));
            run.Click("Dialog Button 1");
            // The board is back at the flag as soon as the dialog is confirmed, before any wait.
            Assert.True(Vector3.Distance(steering.transform.position, World.instance.lastFlag.transform.position) < 1f);
            run.Wait(0.6f);
            Assert.Equal(Game.State.PAUSED, GameRun.State);
            Assert.Equal(40f, Energy.instance.energy);
            Assert.Empty(Engine.Errors);
        }
    }
}
