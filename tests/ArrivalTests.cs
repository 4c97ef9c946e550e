/*
 * Rides from the start flag of area 345355 to an unvisited flag, then back to the start flag. Each
 * arrival should bring the camera pan, the save of the flag index and record distance, the letter
 * reveal, the rating prompt and the energy reset. Every wait advances the engine's frames, and
 * PlaceBefore asserts AT_FLAG, so each ride must end in that state before the next placement.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArrivalTests
{
    [Fact]
    public void ArrivingPansRevealsTheLetterSavesAndPromptsARatingWithOneFlagLeft()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            // Kept so that the second half can ride back to a flag that was already visited.
            Flag start = World.instance.lastFlag;
            Flag next = World.instance.allFlags.First(f => !f.visited);
            // Without a direction the board heads from where it stands toward the flag, twenty
            // units short of it.
            run.PlaceBefore(next.transform.position, 20f);
            run.Ride();
            Assert.True(run.Until(() => GameRun.State == Game.State.CAMERA_PAN, 3f));
            Assert.Equal(next, World.instance.lastFlag);
            Assert.True(next.visited);
            Assert.Equal(2, World.instance.visitedFlags);
            // The saved value is the flag's position in allFlags, the same slot the letter strip
            // uses below.
            Assert.Equal(System.Array.IndexOf(World.instance.allFlags, next), PlayerPrefs.GetInt("dataSavedLastFlagIndex"));
            Assert.True(Settings.GetRecordDistance() > 0f);

            Text[] letters = GameRun.Find<FlagLetterUI>().GetComponentsInChildren<Text>();
            int slot = System.Array.IndexOf(World.instance.allFlags, next);
            run.Wait(0.2f);
            // At 0.2 seconds into the pan the slot still shows the dot; by 0.7 seconds it shows
            // the flag's letter.
            Assert.Equal("·", letters[slot].text);
            run.Wait(0.5f);
            Assert.Equal(next.flagLetter, letters[slot].text);
            Assert.True(run.ScreenShows("text Flag Letter(Clone): " + next.flagLetter), "the reveal is not seen during the pan");

            // The pan ends on the flag's centre (3 up, as the camera frames it), then the stopped
            // layout is back.
            Assert.True(run.Until(() => GameRun.State == Game.State.AT_FLAG, 5f));
            Vector3 seen = Camera.main.WorldToScreenPoint(next.transform.position + Vector3.up * 3f);
            Assert.True(seen.z > 0f && seen.y > 0f && seen.y < Screen.height, "the pan ends off the flag: " + seen);
            Assert.True(run.ScreenShows("GO Button Label: GO") && run.ScreenShows("Menu Button Label: MENU"), Player.Show());
            Assert.Contains("RateBox: the rate prompt is shown.", run.log);
            Assert.Equal(40f, Energy.instance.energy);

            // Back at a flag reached before: an arrival too, and GO rides on from it.
            run.PlaceBefore(start.transform.position, 10f);
            run.Ride();
            Assert.True(run.Until(() => GameRun.State == Game.State.AT_FLAG, 8f));
            Assert.Equal(start, World.instance.lastFlag);
            Assert.True(run.ScreenShows("GO Button Label: GO") && run.ScreenShows("Menu Button Label: MENU"), Player.Show());
            run.Ride();
            Assert.Empty(Engine.Errors);
        }
    }
}
