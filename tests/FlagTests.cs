/*
 * Loads area 345355 and checks that its three flags stand at the generated cells, scaled to world
 * units. Their letters must come from LetterLoader, and only the start flag carries an antenna. A
 * flag that is not the start faces the camera. Reaching that flag is saved, so a restart on the
 * same data resumes there with two flags visited.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlagTests
{
    [Fact]
    public void FlagsStandAtTheGeneratedPlacesWithLettersAndPropsAndResumeFromTheSave()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Flag[] flags = World.instance.allFlags;
            Assert.Equal(3, flags.Length);
            // Generator cells are converted to world units by the terrain width over the MapMagic
            // resolution; each cell must match a flag to within 0.01.
            float scale = World.instance.GetComponent<Terrain>().terrainData.size.x / MapMagic.MapMagic.instance.resolution;
            foreach (Vector3 cell in TerrainLoader.flagPositions)
            {
                Assert.Contains(flags, f => Mathf.Abs(f.transform.position.x - cell.x * scale) < 0.01f && Mathf.Abs(f.transform.position.z - cell.z * scale) < 0.01f);
            }
            // Three letters for seed 345355 must match the flags in allFlags order, with letter
            // indices 0 to 2.
            char[] letters = LetterLoader.LoadLetters(3, 345355);
            Assert.Equal(letters.Select(c => c.ToString()), flags.Select(f => f.flagLetter));
            Assert.Equal(new[] { 0, 1, 2 }, flags.Select(f => f.flagLetterIndex));
            Flag start = World.instance.lastFlag;
            Assert.True(start.isStartFlag && start.visited);
            // The start flag has six Ribbon children and exactly one projector.
            Assert.Equal(6, start.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Ribbon")));
            Assert.Single(start.GetComponentsInChildren<Projector>());
            Assert.Contains(start.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Antenna"));
            Flag other = flags.First(f => f != start);
            Assert.DoesNotContain(other.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Antenna"));
            run.Wait(0.1f);
            Vector3 toCamera = Camera.main.transform.position - other.transform.position;
            toCamera.y = 0f;
            // The flag's downward axis must point horizontally at the camera to within one degree.
            Assert.True(Vector3.Angle(other.flagTransform.up * -1f, toCamera) < 1f, "the flag does not face the camera");

            // Reaching the other flag is saved; a restart resumes there with both visited.
            run.PlaceBefore(other.transform.position, 20f);
            run.Ride();
            Assert.True(run.Until(() => World.instance.lastFlag == other, 5f), "never arrived");
            // Restart keeps the same data folder, so the saved arrival is what the next boot
            // loads.
            run.Restart();
            run.ToFirstFlag();
            Assert.Equal(other.flagLetter, World.instance.lastFlag.flagLetter);
            Assert.Equal(2, World.instance.visitedFlags);
            Assert.True(Vector3.Distance(GameRun.Find<Steering>().transform.position, World.instance.lastFlag.transform.position) < 1f);
        }
    }
}
