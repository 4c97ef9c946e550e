/*
 * Drives the game through GameRun to check tutorial dialogs. The first test covers the first area:
 * the steering hint with its video, the drag hint and touch overlay, and the jump hint at a
 * trigger while the low-energy tick pauses. It also checks that analytics records both triggers in
 * order. Another test checks that the time hint after a game over appears on only the first two
 * game overs. The last test rides to the final flag of the last path area and reads the three
 * ending dialogs. Each test ends by requiring that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Polls for up to six seconds until the game is in DIALOG state with exactly the localized
    /// text of that id, and returns false on timeout so callers can assert with their own message.
    /// </summary>
    static bool Showing(GameRun run, int text)
    {
        return run.Until(() => GameRun.State == Game.State.DIALOG && Dialog.instance.dialogText.text == Language.GetText(text), 6f);
    }

    [Fact]
    public void TheFirstAreaTeachesSteeringAndJumpingOnTheWayAndRecordsTheTriggers()
    {
        using (GameRun run = new GameRun())
        {
            run.ToFirstFlag();
            // The drag animation is looked up before riding so its text can be watched once the
            // steering dialog is dismissed.
            DragAnimation drag = GameRun.Find<DragAnimation>();
            run.Ride();
            Assert.True(Showing(run, 13), "no steering hint");
            UIVideo video = Dialog.instance.uiVideo;
            Assert.True(video.gameObject.activeInHierarchy, "no video");
            UnityEngine.Video.VideoPlayer player = video.GetComponent<UnityEngine.Video.VideoPlayer>();
            Assert.True(run.Until(() => player.isPlaying, 1f));
            Assert.Equal("tutorial-steer", player.clip.name);
            Assert.Equal(360, video.GetComponent<RawImage>().texture.height);
            Assert.Equal(56f, video.GetComponent<LayoutElement>().preferredHeight);
            // The steering texture is kept so a later check can see it destroyed, since Unity's ==
            // null is true for destroyed objects.
            Texture steerTexture = video.GetComponent<RawImage>().texture;
            run.Click("Dialog Button 1");
            Assert.Equal(Game.State.PLAYING, GameRun.State);
            Assert.True(run.Until(() => drag.simpleText.enabled && drag.simpleText.color.a > 0.5f, 3f), "no drag hint after the unpause");

            // Touch feedback follows the finger and rings out on release.
            DragTutorialOverlay touch = GameRun.Find<DragTutorialOverlay>();
            run.Down(640, 300);
            run.Move(700, 300);
            Assert.True(touch.dragCircle.enabled);
            run.Up(700, 300);
            Assert.True(touch.dragCircleDotted.enabled);
            Assert.NotEqual(0f, touch.dragCircle.rectTransform.anchoredPosition.x);
            Assert.Equal(touch.dragCircle.transform.position, touch.dragCircleDotted.transform.position);

            // Low on energy: the tick fades out and pauses behind a hint and comes back after it.
            AudioSource tick = GameRun.Find<SoundManager>().tickSource;
            // Dropping energy to 9 starts the low-energy tick, which the jump hint at the next
            // trigger must then silence.
            Energy.instance.energy = 9f;
            Assert.True(Showing(run, 14), "no jump hint at the trigger");
            // The events list must hold only the first trigger at this point, so nothing else may
            // be recorded before it.
            Assert.Equal(new[] { "ArriveOnTutorialTrigger1" }, AnalyticsManager.instance.events);
            Assert.True(run.Until(() => steerTexture == null, 1f), "the last video's render texture was kept");
            // This wait gives the tick time to fade out before its playing flag is checked.
            run.Wait(0.4f);
            Assert.False(tick.isPlaying, "the tick goes on behind the hint");
            run.Click("Dialog Button 1");
            Assert.True(Showing(run, 15));
            run.Click("Dialog Button 1");
            Assert.Equal(Game.State.PLAYING, GameRun.State);
            Assert.True(run.Until(() => tick.isPlaying && tick.volume > 0.45f, 1f), "the tick did not come back");
            Energy.instance.energy = 40f;
            // The count must reach exactly two within ten seconds, and the second entry must be
            // the second trigger.
            Assert.True(run.Until(() => AnalyticsManager.instance.events.Count == 2, 10f), "the second trigger was not recorded");
            Assert.Equal("ArriveOnTutorialTrigger2", AnalyticsManager.instance.events[1]);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void RunningOutOfTimeExplainsTimeTwiceAtMost()
    {
        // Starts already at a flag in that area, so each round below begins from AT_FLAG.
        using (GameRun run = GameRun.AtFlag(345355))
        {
            // Three game overs: the first two must show hints 17 and 18, and the third must return
            // to AT_FLAG with no hint.
            for (int round = 1; round <= 3; round++)
            {
                run.Ride();
                // Energy of 0.2 must end the ride within a second. The second wait then needs the
                // GAME_OVER state left within five.
                Energy.instance.energy = 0.2f;
                Assert.True(run.Until(() => GameRun.State == Game.State.GAME_OVER, 1f));
                Assert.True(run.Until(() => GameRun.State != Game.State.GAME_OVER, 5f));
                if (round <= 2)
                {
                    Assert.True(Showing(run, 17), "no time hint after game over " + round);
                    run.Click("Dialog Button 1");
                    Assert.True(Showing(run, 18));
                    run.Click("Dialog Button 1");
                }
                run.Wait(0.5f);
                Assert.Equal(Game.State.AT_FLAG, GameRun.State);
            }
            // The stored count stays at 2 after three game overs, which is what caps the hint.
            Assert.Equal(2, Settings.GetGameOverTutorialShownCount());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void CompletingTheLastAreaOfThePathTellsTheEnding()
    {
        // The last seed of the path is the final area.
        int last = Settings.PATH_LEVEL_SEEDS[Settings.PATH_LEVEL_SEEDS.Length - 1];
        using (GameRun run = GameRun.AtFlag(last))
        {
            // The goal is the first flag not yet visited. First throws if every flag is visited.
            Flag goal = World.instance.allFlags.First(f => !f.visited);
            run.PlaceBefore(goal.transform.position, 20f);
            run.Ride();
            // If Showing's six seconds run out, the fallback waits ten more seconds on the text
            // alone, without the DIALOG state check.
            Assert.True(Showing(run, 37) || run.Until(() => Dialog.instance.dialogText.text == Language.GetText(37), 10f), "no ending");
            run.Click("Dialog Button 1");
            Assert.True(Showing(run, 38));
            run.Click("Dialog Button 1");
            Assert.True(Showing(run, 39));
            run.Click("Dialog Button 1");
            // Only after all three ending dialogs are dismissed must the area read as completed.
            Assert.True(Settings.GetAreaCompleted(last));
            Assert.Empty(Engine.Errors);
        }
    }
}
