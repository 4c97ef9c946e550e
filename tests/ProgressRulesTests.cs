/*
 * Checks the saved-progress rules in Settings and the seed and coordinate maths in Moon by calling
 * them directly rather than through the UI. The first test runs inside a GameRun and works through
 * completion, path progress, record distance, the debug unlocks, loading a new area and erasing.
 * The second test needs no run and calls only static methods. There, a seed is the X coordinate
 * times 1000 plus Z: 185 and 355 give 185355, and 345355 splits back into 345 and 355.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The saved progress and the moon's map.
/// </summary>
public class ProgressRulesTests
{
    [Fact]
    public void CompletedAreasCountOncePathAreasAlsoCountOnThePathAndErasingKeepsTheUnlockState()
    {
        using (GameRun run = new GameRun())
        {
            // A new run has already saved the first level's seed as the last loaded area.
            Assert.Equal(Settings.FIRST_LEVEL_SEED, Settings.GetLastLoadedAreaSeed());
            Assert.True(PlayerPrefs.HasKey("dataLoadedArea"));

            // SetCompletedArea returns true only for the first record of path seed 355005. A
            // repeat returns false, and so does off-path seed 123456, yet 123456 still counts: 2
            // completed in all, 1 on the path.
            Assert.True(Settings.SetCompletedArea(355005));
            Assert.False(Settings.SetCompletedArea(355005));
            Assert.False(Settings.SetCompletedArea(123456));
            Assert.Equal(2, Settings.GetTotalCompletedAreas());
            Assert.Equal(1, Settings.GetAreasCompletedOnPath());
            // Completed seeds come back in the order they were recorded.
            Assert.Equal(new[] { 355005, 123456 }, Settings.GetCompletedAreaSeeds());
            Assert.True(Settings.GetAreaCompleted(123456));
            Assert.False(Settings.GetAreaCompleted(Settings.FIRST_LEVEL_SEED));

            // On the path, 355005 is followed by 345355 and 185355 by 180000. An off-path seed has
            // index -1.
            Assert.Equal(345355, Settings.GetNextSeedOnPath(355005));
            Assert.Equal(180000, Settings.GetNextSeedOnPath(185355));
            Assert.Equal(-1, Settings.AreaOnPathIndex(123456));
            // A record is taken only when the distance beats the old one, so an equal 50 returns
            // false.
            Assert.True(Settings.UpdateRecordDistance(50f));
            Assert.False(Settings.UpdateRecordDistance(50f));

            // Debugging moves along the path; in a release player it unlocks nothing.
            Settings.DebugUnlockNextAreaOnPath();
            // The debug step raises the path count from 1 to 2 but leaves the full moon locked.
            // Asking for 99 areas stops at the number of distinct path seeds.
            Assert.Equal(2, Settings.GetAreasCompletedOnPath());
            Assert.False(Settings.GetFullMoonUnlocked());
            Settings.DebugSetAreasOnPath(99);
            Assert.Equal(Settings.PATH_LEVEL_SEEDS.Distinct().Count(), Settings.GetAreasCompletedOnPath());

            // A new area forgets the old one's flags; erasing forgets everything but the unlock.
            PlayerPrefs.SetInt("dataSavedFlag_2", 1);
            // Saved flag keys are written first, so LoadNewArea has something to clear. Afterwards
            // there is no saved flag, the index is -1 and nothing is visited, while the record
            // distance of 50 stays.
            PlayerPrefs.SetInt("dataSavedLastFlagIndex", 2);
            Settings.LoadNewArea(345355);
            bool[] visited;
            int last;
            Assert.False(Settings.GetSavedFlagInArea(out last, out visited));
            Assert.Equal(-1, last);
            Assert.DoesNotContain(true, visited);
            Assert.Equal(50f, Settings.GetRecordDistance());
            // DeleteAll zeroes the completed count, keeps the full moon locked and turns sound
            // effects back on.
            Settings.DeleteAll();
            Assert.Equal(0, Settings.GetTotalCompletedAreas());
            Assert.False(Settings.GetFullMoonUnlocked());
            Assert.Equal(1, Settings.GetSFXOn() ? 1 : 0);
        }
    }

    [Fact]
    public void SeedsAreCoordinatesPathAreasAreFreeAndTheReachGrowsAlongThePath()
    {
        Assert.Equal(new[] { 345, 355 }, Moon.SeedToCoordinate(345355));
        Assert.Equal(new[] { 0, 0 }, Moon.SeedToCoordinate(0));
        Assert.Equal(185355, Moon.CoordinatesToSeed(185, 355));
        // The first level maps to FIXED_LEVEL, and every later path seed to area type 0, 1 or 2.
        Assert.Equal(Settings.FIXED_LEVEL, Moon.SeedToArea(Settings.FIRST_LEVEL_SEED));
        foreach (int seed in Settings.PATH_LEVEL_SEEDS.Skip(1)) Assert.InRange(Moon.SeedToArea(seed), 0, 2);
        // Seventy-two steps of 5 cover Z from 0 to 355 at X = 100. Every type lies in 0–11, more
        // than 6 distinct types appear, and index 7 (Z 35) gives the same result when asked again.
        int[] types = Enumerable.Range(0, 72).Select(z => Moon.CoordinatesToArea(100, z * 5)).ToArray();
        Assert.All(types, t => Assert.InRange(t, 0, 11));
        Assert.True(types.Distinct().Count() > 6, "the moon has no variety");
        Assert.Equal(types[7], Moon.CoordinatesToArea(100, 35));

        // The ref overload sets inRange from the count of path areas done. 355, 5 is reachable
        // with 0, and 345, 355 needs 2. 5, 0 is out of reach at 17, while 180, 0 is in reach at
        // 18.
        bool inRange = false;
        Moon.CoordinatesToArea(355, 5, ref inRange, 0);
        Assert.True(inRange);
        Moon.CoordinatesToArea(345, 355, ref inRange, 1);
        Assert.False(inRange);
        Moon.CoordinatesToArea(345, 355, ref inRange, 2);
        Assert.True(inRange);
        Moon.CoordinatesToArea(5, 0, ref inRange, 17);
        Assert.False(inRange);
        Moon.CoordinatesToArea(180, 0, ref inRange, 18);
        Assert.True(inRange);

        Assert.Equal(Mathf.PI / 2f, Moon.DegreeCoordinatesToRad(new[] { 90, 0 })[0], 5);
        // Letters are fixed by the seed: the same call repeats, gives 5 distinct letters, and
        // another seed gives a different set.
        char[] letters = LetterLoader.LoadLetters(5, 345355);
        Assert.Equal(letters, LetterLoader.LoadLetters(5, 345355));
        Assert.Equal(5, letters.Distinct().Count());
        Assert.NotEqual(letters, LetterLoader.LoadLetters(5, 355005));
    }
}
