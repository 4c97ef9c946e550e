/*
 * Checks the camera in its two openings: the first area starts on a keyframe intro, while other
 * saved areas start on a pan down to the start flag. The first test also covers the camera
 * following the board, objects kept around the camera, the airborne shadow and the number-key
 * cinematic modes. The second test resizes the simulated screen and checks the loading viewport,
 * the settings grid, the safe-area offset and the moon's scale against the aspect. The asserted
 * values are worked out from the screen sizes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    [Fact]
    public void TheFirstAreaOpensOnTheKeyframeIntroThenTheCameraFollowsTheBoardAndHasCinematicModes()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => Game.instance != null, 10f));
            run.Wait(0.1f);
            Camera camera = Camera.main;
            // The intro must begin at the keyframe with index 0, so the camera is within a unit of
            // it right after Game appears.
            KeyframeCamera first = Object.FindObjectsOfType<KeyframeCamera>().First(k => k.index == 0);
            Assert.True(Vector3.Distance(camera.transform.position, first.transform.position) < 1f, "the intro does not start at its first keyframe");
            Assert.Equal(Game.State.CAMERA_PAN, GameRun.State);
            GameObject earth = GameObject.FindGameObjectWithTag("Earth");
            // No Earth-tagged object exists during the intro; it is only there once the game
            // stands at the flag.
            Assert.Null(earth);
            run.ToFirstFlag();
            earth = GameObject.FindGameObjectWithTag("Earth");
            Assert.NotNull(earth);
            Assert.Equal(CameraController.DEFAULT_FOG, Shader.GetGlobalFloat("_FogDistance"));

            // Sky, earth and distant objects keep their place around the camera.
            run.Wait(0.1f);
            Assert.Equal(camera.transform.position, GameRun.Find<Skybox>().transform.position);
            float top = World.instance.GetTop();
            // Expected height is the world top plus 1800 plus 0.16 × 1500 = top + 2040.
            Assert.Equal(top + 1800f + 0.16f * 1500f, earth.transform.position.y, 2);
            FixedObject ridge = GameRun.Find<FixedObject>();
            Assert.Equal(camera.transform.position.x, ridge.transform.position.x, 2);

            // Riding: the camera follows behind the board.
            Board board = GameRun.Find<Board>();
            run.Ride();
            // On the first area the ride stops on a dialog, and its first button lets it go on.
            Assert.True(run.Until(() => GameRun.State == Game.State.DIALOG, 2f));
            run.Click("Dialog Button 1");
            run.Wait(1f);
            // Projecting the board-minus-camera offset onto the steering's forward gives how far
            // the camera trails; it must be 2 to 5 units.
            float behind = Vector3.Dot(board.transform.position - camera.transform.position, GameRun.Find<Steering>().transform.forward);
            Assert.InRange(behind, 2f, 5f);
            // The field of view is 60 plus three times speedBoostMagnitude, e.g. 75 for a
            // magnitude of 5.
            Assert.Equal(60f + GameRun.Find<Steering>().speedBoostMagnitude * 3f, camera.fieldOfView, 1);

            // In the air the board fades and its shadow narrows as it pitches: level, the shadow
            // keeps its width.
            Projector shadow = GameRun.Find<BlobShadow>().GetComponent<Projector>();
            float aspect = shadow.aspectRatio;
            run.Up(640, 200);
            // With the pointer up, an upward speed of 8 puts the board in the air within the
            // 0.6-second wait.
            board.ySpeed = 8f;
            run.Wait(0.6f);
            Assert.False(board.grounded);
            Assert.True(board.GetComponentInChildren<Renderer>().materials[0].GetFloat("_Fade") < 1f);
            Assert.True(shadow.aspectRatio < aspect);
            // Pitching narrows the shadow, but it must keep more than half its level aspect.
            Assert.True(shadow.aspectRatio > aspect * 0.5f, "a near level board lost its shadow");

            // Cinematic modes: number keys; the UI hides while one is on.
            Canvas canvas = GameRun.Find<Menu>().GetComponent<Canvas>();
            run.Key(KeyCode.Alpha3);
            Assert.True(CameraController.cinematicCamera);
            Assert.False(canvas.enabled);
            // Mode 3 pins the camera in the board's own axes: half a unit up, one unit back and
            // 0.3 units to the right.
            Vector3 pinned = board.transform.position + board.transform.up * 0.5f - board.transform.forward + board.transform.right * 0.3f;
            Assert.True(Vector3.Distance(pinned, camera.transform.position) < 0.5f);
            run.Key(KeyCode.Alpha1);
            run.Wait(0.2f);
            // Mode 1 keeps the camera more than a unit above the ground under it.
            Assert.True(camera.transform.position.y > World.instance.GetGroundAt(camera.transform.position).y + 1f);
            run.Key(KeyCode.Alpha0);
            Assert.False(CameraController.cinematicCamera);
            Assert.True(canvas.enabled);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void OtherAreasOpenOnTheFlagPanAndTheLayoutFollowsTheScreensAspect()
    {
        using (GameRun run = new GameRun())
        {
            // Saving the area and restarting boots into it without waiting for the flag, so the
            // loading camera can be checked.
            GameRun.SaveArea(345355);
            run.Restart();
            Assert.True(run.Until(() => GameRun.Find<LoadingCamera>() != null, 8f));
            // 4:3 is letterboxed, wider than 16:9 pillarboxed and taller than 9:16 letterboxed.
            Camera loading = GameRun.Find<LoadingCamera>().GetComponent<Camera>();
            // At 2560×1080 (aspect 2.370) a 16:9 view is pillarboxed: width 1.778 / 2.370 = 0.75,
            // leaving 0.125 on each side.
            Engine.SetScreen(2560, 1080);
            Engine.Step();
            // Rounding to four places absorbs float error in the computed rect.
            Assert.Equal(new[] { 0.125f, 0f, 0.75f, 1f }, new[] { loading.rect.x, loading.rect.y, loading.rect.width, loading.rect.height }.Select(v => (float)System.Math.Round(v, 4)));
            // At 1080×2400 (aspect 0.45) a 9:16 view is letterboxed: height 0.45 / 0.5625 = 0.8,
            // with y = 0.1.
            Engine.SetScreen(1080, 2400);
            Engine.Step();
            Assert.Equal(new[] { 0f, 0.1f, 1f, 0.8f }, new[] { loading.rect.x, loading.rect.y, loading.rect.width, loading.rect.height }.Select(v => (float)System.Math.Round(v, 4)));
            // At 1024×768 (aspect 1.333) a 16:9 view is letterboxed: height 1.333 / 1.778 = 0.75,
            // with y = 0.125.
            Engine.SetScreen(1024, 768);
            Engine.Step();
            Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), loading.rect);

            Assert.True(run.Until(() => Game.instance != null, 5f));
            run.Wait(0.1f);
            Flag start = World.instance.lastFlag;
            // The pan must begin more than 15 units above the start flag.
            Assert.True(Camera.main.transform.position.y > start.transform.position.y + 15f, "the pan does not start above the flag");
            run.ToFirstFlag();
            Assert.True(Vector3.Distance(Camera.main.transform.position, start.transform.position) < 8f);
            Vector3 seen = Camera.main.WorldToScreenPoint(start.transform.position + Vector3.up * 3f);
            Assert.True(seen.z > 0f && seen.y > 0f && seen.y < Screen.height, "the pan ends off the flag's centre: " + seen);
            GridLayoutGroup grid = GameRun.Find<SettingsGrid>().GetComponent<GridLayoutGroup>();
            // In landscape the settings grid is fixed to two rows.
            Assert.Equal(GridLayoutGroup.Constraint.FixedRowCount, grid.constraint);
            Assert.Equal(2, grid.constraintCount);

            Engine.SetScreen(720, 1280);
            Screen.safeArea = new Rect(0, 40, 720, 1200);
            run.Wait(0.1f);
            Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, grid.constraint);
            Assert.True(Camera.main.fieldOfView > 60f);
            // The safe area leaves 80 of 1280 rows, so the size delta is −40 × REFERENCE_HEIGHT /
            // 1280, half the unsafe height in reference units.
            Assert.Equal((1200f - 1280f) * 0.5f * Menu.REFERENCE_HEIGHT / 1280f, GameObject.FindGameObjectWithTag("ScreenRect").GetComponent<RectTransform>().sizeDelta.y, 3);
            run.Key(KeyCode.Escape);
            run.Wait(0.6f);
            float narrow = GameRun.Find<MoonUI>().transform.localScale.x;
            // In portrait the scale grows from 3.9 by 0.8 times how far the aspect 0.5625 exceeds
            // NARROWEST_ASPECT.
            Assert.Equal(3.9f * (1f + (720f / 1280f - CameraBase.NARROWEST_ASPECT) * 0.8f), narrow, 3);

            Engine.SetScreen(2560, 1080);
            run.Wait(0.1f);
            Assert.Equal(1, grid.constraintCount);
            // At the wide 2560×1080 screen the moon has a fixed scale of 4.4.
            Assert.Equal(4.4f, GameRun.Find<MoonUI>().transform.localScale.x, 3);
            Assert.Empty(Engine.Errors);
        }
    }
}
