/*
 * Builds development aids by hand in a running game: the trailer counter, a debug box, a logging
 * component, and objects kept across a scene load. The trailer counter counts down from 30 with
 * two bars that split by the fraction left. The debug box loses its collider after one frame. The
 * logger writes once per frame. Loading Main keeps the Wii manager and the first StaticUI but
 * drops the logger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DevelopmentAidTests
{
    [Fact]
    public void TrailerCountdownDebugBoxLoggingObjectAndObjectsKeptAcrossScenes()
    {
        using (GameRun run = new GameRun())
        {
            GameObject trailer = new GameObject("Trailer Counter");
            TrailerCounter counter = trailer.AddComponent<TrailerCounter>();
            counter.energyText = new GameObject("Trailer Text").AddComponent<Text>();
            counter.energyEmptyRect = new GameObject("Empty", typeof(RectTransform)).GetComponent<RectTransform>();
            counter.energyFullRect = new GameObject("Full", typeof(RectTransform)).GetComponent<RectTransform>();
            run.Wait(0.5f);
            Assert.Equal("30.00", counter.energyText.text);
            run.Wait(2f);
            float shown = float.Parse(counter.energyText.text, System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(shown, 28.45f, 28.55f);
            // The full bar's x scale is the fraction left, shown / 30, and the empty bar takes the
            // rest; at 28.5 these are 0.95 and 0.05.
            Assert.Equal(shown / 30f, counter.energyFullRect.localScale.x, 2);
            Assert.Equal(1f - shown / 30f, counter.energyEmptyRect.localScale.x, 2);

            DevelopmentTools.CreateBox(new Vector3(1, 2, 3), "Debug Box");
            GameObject box = GameObject.Find("Debug Box");
            Assert.Equal(new Vector3(1, 2, 3), box.transform.position);
            Assert.NotNull(box.GetComponent<Collider>());
            Engine.Step();
            // The collider is gone after a single frame.
            Assert.Null(box.GetComponent<Collider>());

            new GameObject("Logger").AddComponent<Test>();
            run.log.Clear();
            run.Wait(0.1f);
            // At 60 frames a second, 0.1 seconds is six frames, so six lines means one "asdf" per
            // frame.
            Assert.Equal(6, run.log.FindAll(line => line == "asdf").Count);

            new GameObject("Wii").AddComponent<WiiManager>();
            new GameObject("Static UI").AddComponent<StaticUI>();
            new GameObject("Static UI 2").AddComponent<StaticUI>();
            Engine.Step();
            // A second StaticUI is removed, so only the first one survives.
            Assert.Null(GameObject.Find("Static UI 2"));
            SceneManager.LoadScene("Main");
            Engine.Step();
            Assert.NotNull(GameObject.Find("Wii"));
            Assert.NotNull(GameObject.Find("Static UI"));
            Assert.Null(GameObject.Find("Logger"));
        }
    }
}
