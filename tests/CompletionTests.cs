/*
 * On a fresh run, reaching the remaining unvisited flag completes the first area and starts a pan
 * that ends on a welcome dialog with the price. The dialog's third button then leaves the game in
 * MENU, with the moon grown and the close and reset buttons hidden. The path markers show the
 * first area as completed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CompletionTests
{
    [Fact]
    public void TheLastFlagCompletesTheAreaGrowsTheMoonAndLocksTheMenuToPickingAnArea()
    {
        using (GameRun run = new GameRun())
        {
            run.ToFirstFlag();
            // Only one flag is left unvisited, so reaching it must mark the area completed.
            Flag last = World.instance.allFlags.First(f => !f.visited);
            MoonUI moon = GameRun.Find<MoonUI>();
            Menu menu = GameRun.Find<Menu>();
            run.PlaceBefore(last.transform.position, 30f);
            run.Ride();
            Assert.True(run.Until(() => GameRun.State == Game.State.DIALOG, 2f), "no steering hint on the first area");
            run.Click("Dialog Button 1");
            Assert.True(run.Until(() => GameRun.State == Game.State.CAMERA_PAN, 3f));
            Assert.True(Settings.GetAreaCompleted(Settings.FIRST_LEVEL_SEED));
            Assert.Equal(1, Settings.GetAreasCompletedOnPath());
            Assert.True(last.visited);

            Assert.True(run.Until(() => GameRun.State == Game.State.DIALOG, 12f), "the pan never ended on the welcome");
            // Text 22 carries a "$$$" slot that is replaced by the price.
            string welcome = Language.GetText(22).Replace("$$$", "$2.99");
            Assert.True(run.Until(() => Dialog.instance.dialogText.text == welcome, 8f), "no welcome with the price");
            run.Click("Dialog Button 3");
            Assert.Equal(Game.State.MENU, GameRun.State);
            Assert.True(run.Until(() => moon.moonMaterial.GetFloat("_Area") > 0.05f, 3f));
            // One completed area sets the moon's area to 1/18 ≈ 0.056, just over the 0.05 the wait
            // above polls for.
            Assert.Equal(1f / 18f, moon.moonMaterial.GetFloat("_Area"), 3);
            Assert.False(menu.menuCloseButton.gameObject.activeSelf);
            Assert.False(menu.resetButton.gameObject.activeSelf);
            MoonMarkers markers = GameRun.Find<MoonMarkers>();
            Assert.Equal(Settings.PATH_LEVEL_SEEDS.Length, markers.snapablePositions.Count);
            // The marker at X -90, other than the current-area marker, must use the completed
            // material.
            Renderer firstMarker = markers.transform.GetComponentsInChildren<Renderer>().First(r => r.name.StartsWith("X: -90") && r.gameObject != markers.markerCurrentArea);
            Assert.Equal(markers.completedMarkerMaterial, firstMarker.sharedMaterial);
            Assert.Empty(Engine.Errors);
        }
    }
}
