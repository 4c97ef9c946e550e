using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnergyTests
{
    [Fact]
    public void EnergyRunsDownAirTimePaysAGateAddsTenAndAtZeroTheGameIsOverAndResets()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            Energy energy = Energy.instance;
            Assert.Equal("40.00", energy.energyText.text);

            // A gate adds ten seconds and shows them.
            Gate gate = GameRun.Find<Terrain>().GetComponentsInChildren<Gate>().First();
            run.PlaceBefore(gate.triggerObject.transform.position, 15f, gate.transform.forward);
            run.Ride();
            Assert.True(run.Until(() => energy.energy > 45f, 3f), "the gate added nothing");
            Assert.False(gate.triggerObject.activeSelf);
            Text shown = TimeAdderUI.instance.GetComponent<Text>();
            Assert.True(run.Until(() => shown.text == "+10.00", 1f));
            Assert.True(GameRun.Find<TimeAdder3D>().transform.position.y < 9000f);

            // Riding runs it down, in seconds.
            float before = energy.energy;
            run.Wait(1f);
            Assert.InRange(before - energy.energy, 0.8f, 1.01f);
            Assert.True(GameRun.Find<TimeAdder3D>().transform.position.y > 9000f, "the 3D label never went away");
            Assert.True(energy.energyIsDepleting);
            Assert.Equal(energy.energy.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 4), energy.energyText.text.Substring(0, 4));

            // Air time: a long stretch gets a payout that pays on landing.
            Board board = GameRun.Find<Board>();
            run.Up(640, 200);
            board.ySpeed = 9f;
            Assert.True(run.Until(() => GameRun.Find<EnergyAdderUI>() != null, 2f), "no air-time payout");
            Assert.True(run.Until(() => { if (board.grounded) return true; before = energy.energy; return false; }, 3f));
            run.Wait(0.1f);
            Assert.True(energy.energy > before + 0.5f, "the landing paid nothing");

            // A touch in the air slams the board down and sends the payout off: still one payout,
            // and high above the ground it adds nothing to the distance.
            run.Wait(1.5f);
            run.Up(640, 200);
            board.ySpeed = 9f;
            Assert.True(run.Until(() => board.notGroundedDistance > 12f && board.GetDistanceToGround() > 2.5f, 2f));
            float air = board.notGroundedDistance;
            before = energy.energy;
            run.Down(640, 200);
            Assert.InRange(energy.energy - before, air / 24f - 0.1f, air / 24f + 0.1f);
            int payouts = 0;
            run.Until(() => { payouts = Mathf.Max(payouts, Object.FindObjectsOfType<EnergyAdderUI>().Length); return board.grounded; }, 2f);
            run.Wait(0.2f);
            Assert.Equal(1, Mathf.Max(payouts, Object.FindObjectsOfType<EnergyAdderUI>().Length));
            run.Up(640, 200);

            // Out of energy: the game-over pan, the distance and the record, then back at the flag.
            energy.energy = 0.3f;
            Assert.True(run.Until(() => GameRun.State == Game.State.GAME_OVER, 1f));
            DistanceText distance = GameRun.Find<DistanceText>();
            Assert.True(run.Until(() => distance.distanceNumberText.text.EndsWith("m") && distance.distanceNumberText.color.a > 0.5f, 3f), "no distance shown");
            Assert.Equal("NEW RECORD", distance.distanceRecordText.text);
            Assert.True(run.Until(() => GameRun.State != Game.State.GAME_OVER, 4f));
            Assert.Equal(40f, energy.energy);
            Assert.True(Vector3.Distance(GameRun.Find<Steering>().transform.position, World.instance.lastFlag.transform.position) < 1f);
            Assert.Empty(Engine.Errors);
        }
    }
}
