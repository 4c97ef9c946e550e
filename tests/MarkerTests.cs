using System.Linq;
using UnityEngine;
using Xunit;

public class MarkerTests
{
    [Fact]
    public void FlagsOnScreenGetDistanceAndLetterLabelsUnvisitedOnesOffScreenGetEdgeArrowsAndLabelsStagger()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Flag[] flags = World.instance.allFlags;
            DirectionArrow[] arrows = Object.FindObjectsOfType<DirectionArrow>();
            Assert.Equal(flags.Length, arrows.Length);
            Flag start = World.instance.lastFlag;
            Flag[] others = flags.Where(f => f != start).ToArray();

            // Looking at one unvisited flag with the other behind: a label, and an edge arrow.
            Vector3 look = others[0].transform.position - start.transform.position;
            run.PlaceBefore(start.transform.position + look, look.magnitude, look);
            run.Wait(0.3f);
            // The markers were made in the order the flags are found by their tag.
            DirectionArrow ahead = arrows[System.Array.IndexOf(GameObject.FindGameObjectsWithTag("Flag"), others[0].gameObject)];
            Assert.False(ahead.isArrow);
            Assert.Equal("·", ahead.flagLetterText.text);
            Assert.Equal(Mathf.Round(Vector3.Distance(Camera.main.transform.position, others[0].transform.position)) + "m", ahead.distanceText.text);
            Assert.True(run.ScreenShows("Distance: " + ahead.distanceText.text));

            Vector3 behind = others[1].transform.position - start.transform.position;
            run.PlaceBefore(start.transform.position - behind, behind.magnitude, -behind);
            run.Wait(0.3f);
            Assert.Contains(arrows, a => a.isArrow && a.arrow.enabled && Mathf.Abs(a.GetComponent<RectTransform>().anchoredPosition.x) < 1000f);

            // Two flags in a line: their labels would overlap, so one is lowered.
            Vector3 line = others[1].transform.position - others[0].transform.position;
            run.PlaceBefore(others[1].transform.position, line.magnitude + 60f, line);
            run.Wait(0.3f);
            RectTransform[] labels = arrows.Where(a => !a.isArrow && !a.close).Select(a => a.distanceText.rectTransform).ToArray();
            Assert.Equal(2, labels.Length);
            Assert.Equal(20f, Mathf.Abs(labels[0].anchoredPosition.y - labels[1].anchoredPosition.y), 1);

            // Riding past a flag on screen: within 10 m its label goes away.
            DirectionArrow passed = arrows[System.Array.IndexOf(GameObject.FindGameObjectsWithTag("Flag"), start.gameObject)];
            run.PlaceBefore(start.transform.position, 25f);
            run.Ride();
            Assert.True(run.Until(() => passed.close && !passed.isArrow, 3f), "the flag was never close on screen");
            run.Wait(0.1f);
            Assert.False(run.ScreenShows("Distance: " + passed.distanceText.text), "a close flag keeps its label");
            Assert.Empty(Engine.Errors);
        }
    }
}
