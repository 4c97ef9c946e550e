using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObstacleTests
{
    [Fact]
    public void RocksComeAroundTheBoardKnockItBackCancelAGatePassAndShowCrossesNearby()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Board board = GameRun.Find<Board>();
            Transform terrain = GameRun.Find<Terrain>().transform;
            Rock[] around = Object.FindObjectsOfType<Rock>().Where(r => !r.transform.IsChildOf(terrain)).ToArray();
            Assert.Equal(200, around.Length);
            // Rocks go where there is ground; the rest wait where they were made.
            Rock[] placed = around.Where(r => r.transform.position != Vector3.zero).ToArray();
            Assert.True(placed.Count(r => Vector3.Distance(r.transform.position, board.transform.position) < 500f) > 50, "the rocks did not come around the board");
            foreach (Rock r in placed)
            {
                Assert.Equal(World.instance.GetGroundAt(r.transform.position).y, r.transform.position.y, 2);
            }

            // Once Main has loaded, the terrain's rocks take a shade from the ground and gates near
            // the camera hum.
            run.Wait(2.5f);
            Rock shaded = terrain.GetComponentsInChildren<Rock>().First();
            Assert.EndsWith("   10", shaded.name);

            // A rock that goes takes only its own check with it: the others still follow the ground.
            Object.Destroy(terrain.GetComponentsInChildren<Rock>()[1].gameObject);
            shaded.name = "moved";
            shaded.transform.position += Vector3.right * 2f;
            run.Wait(2.1f);
            Assert.EndsWith("   10", shaded.name);
            Gate[] gates = terrain.GetComponentsInChildren<Gate>();
            Assert.Contains(gates, g => g.GetComponent<AudioSource>().isPlaying);

            // Rocks and gates near the board get crosses on screen, gates the blue ones.
            Gate gate = terrain.GetComponentsInChildren<Gate>().First();
            Vector3 middle = gate.triggerObject.transform.position;
            run.PlaceBefore(middle, 40f, gate.transform.forward);
            ObstacleHUD hud = GameRun.Find<ObstacleHUD>();
            run.Wait(0.1f);
            Image[] crosses = hud.GetComponentsInChildren<Image>().Where(i => i.rectTransform.anchoredPosition.x < 5000f).ToArray();
            Assert.Contains(crosses, c => c.sprite == hud.blueCross);

            // A rock in the gate: the rebound cancels the gate's ten seconds.
            Rock rock = placed[0];
            rock.transform.position = middle;
            rock.transform.localScale = Vector3.one;
            Steering steering = GameRun.Find<Steering>();
            run.Ride();
            Assert.True(run.Until(() => steering.speedSigned < 0f, 5f), "the rock did not knock the board back");
            run.Wait(0.5f);
            Assert.True(Energy.instance.energy < 40f, "the gate still paid");
            Assert.True(gate.triggerObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
    }
}
