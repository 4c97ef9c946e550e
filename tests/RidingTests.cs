/*
 * Rides the board from the flag at seed 345355 and checks steering, jumping, slamming, the landing
 * boost, slow motion and the trick spin through simulated pointer input. Heading reads the
 * steering object's yaw. Setting board.ySpeed to 9 launches the board without needing a ramp, so
 * the airborne checks get enough height and time.
 */
using UnityEngine;
using Xunit;

public class RidingTests
{
    static float Heading(Steering steering) { return steering.transform.eulerAngles.y; }

    [Fact]
    public void DragSteersReleaseJumpsTouchInTheAirSlamsLandingWhileTouchingBoostsAndHeightSlowsTime()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Steering steering = GameRun.Find<Steering>();
            Board board = GameRun.Find<Board>();
            Controls controls = GameRun.Find<Controls>();
            run.Ride();
            run.Wait(1f);
            Assert.True(steering.speed > 5f);
            float ground = World.instance.GetGroundAt(board.transform.position).y;
            // After a second of riding the board runs 0.1 to 0.6 units above the ground.
            Assert.InRange(board.transform.position.y - ground, 0.1f, 0.6f);

            // A drag to the right turns right; with the invert setting the same drag turns left.
            float heading = Heading(steering);
            // A 320 px drag to the right fully saturates the rotation input at 1.
            run.Down(640, 200);
            run.Move(960, 200);
            Assert.Equal(1f, controls.rotationInput);
            run.Wait(0.5f);
            // Shifting by 180, wrapping into 0–360 and shifting back keeps the turn in -180..180.
            // For example, 350° to 20° gives Repeat(-150, 360) = 210, and 210 - 180 = 30.
            Assert.InRange(Mathf.Repeat(Heading(steering) - heading + 180f, 360f) - 180f, 30f, 60f);

            // Release on the ground jumps.
            Assert.True(board.grounded);
            // Release acts within the same step: the board is airborne and already more than 0.2
            // higher above the ground than before.
            float height = board.transform.position.y - World.instance.GetGroundAt(board.transform.position).y;
            run.Up(960, 200);
            Assert.False(board.grounded);
            Assert.True(board.transform.position.y - World.instance.GetGroundAt(board.transform.position).y > height + 0.2f);

            Settings.SetInvertControlsOn(true);
            heading = Heading(steering);
            run.Wait(1f);
            run.Down(640, 200);
            run.Move(960, 200);
            // With invert on, the same drag gives -1.
            Assert.Equal(-1f, controls.rotationInput);
            run.Up(960, 200);

            // High in the air time runs slower; a touch slams the board down, and landing while
            // touching boosts by the air distance.
            Assert.True(run.Until(() => board.grounded, 3f));
            run.Up(640, 200);
            board.ySpeed = 9f;
            Assert.True(run.Until(() => board.notGroundedDistance > 10f, 3f));
            Assert.True(Time.timeScale < 1f);
            run.Down(640, 200);
            Assert.True(board.ySpeed < -50f, "the touch did not slam the board down");
            Assert.True(run.Until(() => board.grounded, 2f));
            run.Wait(0.1f);
            Assert.True(steering.speedBoostMagnitude > 0.3f, "no landing boost");
            run.Up(640, 200);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ASwipeAtTheReleaseSpinsTheBoard()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Transform mesh = GameRun.Find<Tricks>().transform;
            Quaternion rest = mesh.localRotation;
            run.Ride();
            run.Wait(1f);
            run.Down(500, 200);
            run.Wait(0.5f);
            run.Move(600, 200);
            run.Up(750, 200);
            // Off a ramp: long enough in the air for the whole spin.
            GameRun.Find<Board>().ySpeed = 9f;
            // spun keeps the largest angle between the mesh and its rest rotation. It must pass
            // 170°, and the mesh must then return exactly to rest within a second.
            float spun = 0f;
            run.Until(() => (spun = Mathf.Max(spun, Quaternion.Angle(rest, mesh.localRotation))) > 170f, 1f);
            Assert.True(spun > 170f, "the board did not spin");
            Assert.True(run.Until(() => mesh.localRotation == rest, 1f));
        }
    }
}
