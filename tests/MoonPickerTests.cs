/*
 * Tests the moon picker in the menu: turning the moon selects coordinates, and the Travel button
 * answers with a dialog whose text depends on progress. Turn sets the rotation directly, Drag
 * feeds pointer input through the screen centre, and Pick clicks Travel and waits for the expected
 * language text. The first test starts with no path areas done, and the moon refuses to turn. The
 * second marks one path area done, and dragging then turns the moon and snaps it.
 */
using UnityEngine;
using Xunit;

public class MoonPickerTests
{
    /// <summary>
    /// Sets pitch x and roll z, keeps the current yaw, then calls UpdateUI so the coordinates and
    /// labels follow without any input. For example, Turn(moon, 355, 5) selects the spot whose seed
    /// is 355005.
    /// </summary>
    static void Turn(MoonUI moon, int x, int z)
    {
        moon.transform.rotation = Quaternion.Euler(x, moon.transform.eulerAngles.y, z);
        moon.UpdateUI();
    }

    /// <summary>
    /// Presses at (640, 360) and moves in ten equal steps before releasing. With dx 158 the x
    /// positions run 655.8, 671.6 and so on up to 798.
    /// </summary>
    static void Drag(GameRun run, float dx, float dy)
    {
        run.Down(640, 360);
        for (int i = 1; i <= 10; i++) run.Move(640 + dx * i / 10f, 360 + dy * i / 10f);
        run.Up(640 + dx, 360 + dy);
    }

    static void Pick(GameRun run, int text)
    {
        run.Click("Travel Button");
        // The state becomes DIALOG on the click, but the text may be set later, so it is polled
        // for up to 3 s.
        Assert.Equal(Game.State.DIALOG, GameRun.State);
        Assert.True(run.Until(() => Dialog.instance.dialogText.text == Language.GetText(text), 3f), "no dialog text " + text);
    }

    [Fact]
    public void BeforeThePathStartsTheMoonIsLockedToTheFirstAreaAndLeavingItAsksFirst()
    {
        using (GameRun run = new GameRun())
        {
            run.ToFirstFlag();
            MoonUI moon = GameRun.Find<MoonUI>();
            run.Key(KeyCode.Escape);
            run.Wait(0.6f);
            Assert.Equal(Game.State.MENU, GameRun.State);
            // A fresh run shows the starting coordinates and no completed area.
            Assert.True(run.ScreenShows("Moon Coordinates: S\u202F000° / W\u202F000°"));
            Assert.True(run.ScreenShows("Last Completed: not completed yet"));
            Quaternion before = moon.transform.rotation;
            Drag(run, 0f, -160f);
            // With no path area done, a 160 px drag leaves the rotation exactly as it was.
            Assert.Equal(before, moon.transform.rotation);
            // Picking the starting spot answers with text 28, and button 1 dismisses it.
            Pick(run, 28);
            run.Click("Dialog Button 1");

            Turn(moon, 355, 5);
            // Picking 355, 5 answers with text 0. Confirming it starts loading: the loading canvas
            // appears, a generating message shows, and within 30 s the run is at a flag. The saved
            // seed is then 355005, there are 3 flags and one World.
            Pick(run, 0);
            run.Click("Dialog Button 1");
            Assert.Equal(Game.State.LOADING, GameRun.State);
            Assert.True(LoadingCanvas.instance.gameObject.activeSelf);
            Assert.True(run.Until(() => run.ScreenShows("Generating Text: Generating terrain"), 5f), "no generating message for the new area");
            Assert.True(run.Until(() => GameRun.State == Game.State.AT_FLAG, 30f), "the new area never loaded");
            Assert.Equal(355005, Settings.GetLastLoadedAreaSeed());
            Assert.Equal(3, World.instance.allFlags.Length);
            Assert.Single(Object.FindObjectsOfType<World>());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AfterAPathAreaTheMoonTurnsSnapsToThePathShowsTheAreaAndEachPickIsAnswered()
    {
        using (GameRun run = new GameRun())
        {
            Settings.DebugSetAreasOnPath(1);
            run.ToFirstFlag();
            MoonUI moon = GameRun.Find<MoonUI>();
            run.Key(KeyCode.Escape);
            run.Wait(0.6f);

            // Dragging turns the moon; near a path area it snaps onto it.
            Drag(run, 158f, -163f);
            // A 158 by -163 px drag lands close enough to snap exactly to 355, 5, both in the
            // stored coordinates and in the rounded Euler angles.
            Assert.Equal(new[] { 355, 5 }, new[] { moon.coordinatesX, moon.coordinatesZ });
            Assert.Equal(new Vector2(355, 5), new Vector2(Mathf.Round(moon.transform.eulerAngles.x), Mathf.Round(moon.transform.eulerAngles.z)));
            Assert.True(run.ScreenShows("Moon Coordinates: N\u202F005° / W\u202F005°"));
            Assert.Equal("type_01", moon.terrainTypeImage.sprite.name);

            // A double tap turns back to the start.
            run.Down(640, 360);
            run.Up(640, 360);
            run.Down(640, 360);
            run.Up(640, 360);
            run.Wait(0.5f);
            // Two down/up pairs at the same point count as a double tap, and after 0.5 s the moon
            // is back at 0, 0.
            Assert.Equal(new[] { 0, 0 }, new[] { moon.coordinatesX, moon.coordinatesZ });

            // With one path area done, the starting spot answers with text 29, and 330, 0 answers
            // with text 30.
            Pick(run, 29);
            run.Click("Dialog Button 1");
            Turn(moon, 330, 0);
            Pick(run, 30);
            run.Click("Dialog Button 1");
            // Steps Z by 5 along X = 0 until CoordinatesToArea gives 3 or more. Picking that spot
            // answers with text 31, and button 3 leaves the menu open.
            int lockedZ = 5;
            while (Moon.CoordinatesToArea(0, lockedZ) < 3) lockedZ += 5;
            Turn(moon, 0, lockedZ);
            Pick(run, 31);
            run.Click("Dialog Button 3");
            Assert.Equal(Game.State.MENU, GameRun.State);

            // The first area is done: a pick travels at once.
            Turn(moon, 355, 5);
            // With the first path area completed, Travel goes straight to LOADING with no dialog.
            run.Click("Travel Button");
            Assert.Equal(Game.State.LOADING, GameRun.State);
            // With one path area done, the next area opens on the flag tutorial.
            Assert.True(run.Until(() => GameRun.State == Game.State.DIALOG, 30f));
            Assert.Equal(355005, Settings.GetLastLoadedAreaSeed());
            Assert.Empty(Engine.Errors);
        }
    }
}
