/*
 * Checks the SoundManager: one-shot effects by name on the first source, area music and its
 * fade-in on the second, replaying a stopped track, ride noise, the air hum and the low-energy
 * tick. Reaching a flag is set up by placing the board 15 units before an unvisited flag and
 * riding. Forcing ySpeed to 9 gets the board into the air, and energy is set directly to start and
 * stop the tick.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void EffectsPlayByIdTheAreasMusicFadesInTheRideIsHeardAndLowEnergyTicks()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            SoundManager sound = GameRun.Find<SoundManager>();
            AudioSource[] sources = sound.GetComponents<AudioSource>();
            // Arriving at the flag has already played "start", and a menu click plays "click"
            // within 0.2 s.
            Assert.Equal("start", sources[0].lastOneShot.name);
            run.Click("Menu Button");
            Assert.True(run.Until(() => sources[0].lastOneShot.name == "click", 0.2f));
            run.Wait(0.6f);
            run.Click("Menu Close Button");
            run.Wait(0.6f);

            // Arriving at a flag plays its sound, and the area's music starts two seconds later.
            Flag next = World.instance.allFlags.First(f => !f.visited);
            // Riding into the flag switches to CAMERA_PAN and plays "arrive". Music is silent at
            // first, then starts within 2.5 s with a clip named after the current area.
            run.PlaceBefore(next.transform.position, 15f);
            run.Ride();
            Assert.True(run.Until(() => GameRun.State == Game.State.CAMERA_PAN, 3f));
            Assert.True(run.Until(() => sources[0].lastOneShot.name == "arrive", 0.2f));
            Assert.False(sources[1].isPlaying);
            Assert.True(run.Until(() => sources[1].isPlaying, 2.5f), "no music");
            Assert.Equal("moon-" + Moon.GetCurrentArea(), sources[1].clip.name);
            // The volume is sampled and compared a second later to show it rising.
            float volume = sources[1].volume;
            run.Wait(1f);
            Assert.True(sources[1].volume > volume, "the music does not fade in");

            // Stopped, the same track plays again when asked for.
            sound.StopMusic();
            // After StopMusic, asking for the same area's track starts it again, and it fades in
            // once more.
            sound.PlayMusic(Moon.GetCurrentArea());
            volume = sources[1].volume;
            run.Wait(1f);
            Assert.True(sources[1].isPlaying && sources[1].volume > volume, "the stopped track does not play again");

            // The ride's noise follows the speed, the hum sounds in the air, and low energy ticks
            // in time with what is left.
            Assert.True(run.Until(() => GameRun.State == Game.State.AT_FLAG, 5f));
            // The run must be back at a flag before riding can start again.
            run.Ride();
            run.Wait(1f);
            // Both constant noise sources play, and the second is audible while moving.
            Assert.True(sound.constantNoiseSource[0].isPlaying && sound.constantNoiseSource[1].isPlaying);
            Assert.True(sound.constantNoiseSource[1].volume > 0f);
            run.Up(640, 200);
            GameRun.Find<Board>().ySpeed = 9f;
            Assert.True(run.Until(() => sound.flyHumSource.isPlaying && sound.flyHumSource.volume > 0f, 1f), "no hum in the air");
            Energy.instance.energy = 8f;
            run.Wait(0.5f);
            Assert.True(sound.tickSource.isPlaying && sound.tickSource.volume > 0f);
            // With 8 energy left the tick should be about 2 s into its clip (10 - 8), within 0.35
            // s. Raising energy to 30 stops it within 0.1 s.
            Assert.InRange(sound.tickSource.time, 10f - Energy.instance.energy - 0.35f, 10f - Energy.instance.energy + 0.35f);
            Energy.instance.energy = 30f;
            run.Wait(0.1f);
            Assert.False(sound.tickSource.isPlaying);
            Assert.Empty(Engine.Errors);
        }
    }
}
