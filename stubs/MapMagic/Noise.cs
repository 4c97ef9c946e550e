// Stand-in for the MapMagic terrain generator package: the seeded permutation table of noise generators.
namespace MapMagic
{
	public class Noise
	{
		/// <summary>0 .. permutationCount-1, shuffled by the seed.</summary>
		public int[] permutation;

		public Noise(int seed, int permutationCount)
		{
			permutation = new int[permutationCount];
			for (int i = 0; i < permutationCount; i++) permutation[i] = i;

			InstanceRandom rnd = new InstanceRandom(seed);
			for (int i = permutationCount - 1; i > 0; i--)
			{
				int j = System.Math.Min((int)(rnd.Random() * (i + 1)), i);
				int t = permutation[i]; permutation[i] = permutation[j]; permutation[j] = t;
			}
		}
	}
}
