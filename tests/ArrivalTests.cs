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
            Flag start = World.instance.lastFlag;
            Flag next = World.instance.allFlags.First(f => !f.visited);
            run.PlaceBefore(next.transform.position, 20f);
            run.Ride();
            Assert.True(run.Until(() => GameRun.State == Game.State.CAMERA_PAN, 3f));
            Assert.Equal(next, World.instance.lastFlag);
            Assert.True(next.visited);
            Assert.Equal(2, World.instance.visitedFlags);
            Assert.Equal(System.Array.IndexOf(World.instance.allFlags, next), PlayerPrefs.GetInt("dataSavedLastFlagIndex"));
            Assert.True(Settings.GetRecordDistance() > 0f);

            Text[] letters = GameRun.Find<FlagLetterUI>().GetComponentsInChildren<Text>();
            int slot = System.Array.IndexOf(World.instance.allFlags, next);
            run.Wait(0.2f);
            Assert.Equal("·", letters[slot].text);
            run.Wait(0.5f);
            Assert.Equal(next.flagLetter, letters[slot].text);

            Assert.True(run.Until(() => GameRun.State == Game.State.AT_FLAG, 5f));
            Assert.Contains("RateBox: the rate prompt is shown.", run.log);
            Assert.Equal(40f, Energy.instance.energy);

            // The flag just left is no arrival.
            run.PlaceBefore(start.transform.position, 10f);
            run.Ride();
            run.Wait(1f);
            Assert.Equal(start, World.instance.lastFlag);
            Assert.Empty(Engine.Errors);
        }
    }
}
