// Stand-in for the MapMagic terrain generator package: the seeded random numbers generators draw from.
namespace MapMagic
{
	/// <summary>
	/// The same sequence for the same seed. The draws come from a counter-based hash, so the sequence
	/// does not repeat after lutLength draws; lutLength is only kept for the callers.
	/// </summary>
	public class InstanceRandom
	{
		public int lutLength;
		uint state;

		public InstanceRandom(int seed, int lutLength = 1000)
		{
			state = (uint)seed;
			this.lutLength = lutLength;
		}

		/// <summary>In [0, 1).</summary>
		public float Random()
		{
			unchecked
			{
				state += 0x9E3779B9;
				uint z = state;
				z = (z ^ (z >> 16)) * 0x85EBCA6B;
				z = (z ^ (z >> 13)) * 0xC2B2AE35;
				z ^= z >> 16;
				return (z >> 8) * (1f / 16777216f);
			}
		}

		public float Random(float min, float max) { return min + (max - min) * Random(); }
	}
}
