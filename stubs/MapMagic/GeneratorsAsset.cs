// Stand-in for the MapMagic terrain generator package: the graph, a list of generators run in order.
using System.Collections.Generic;

namespace MapMagic
{
	public class GeneratorsAsset
	{
		public List<Generator> list = new List<Generator>();

		/// <summary>There are no biomes (nested graphs) here, so checkBiomes changes nothing.</summary>
		public List<T> GeneratorsOfType<T>(bool onlyEnabled = true, bool checkBiomes = true)
		{
			List<T> found = new List<T>();
			foreach (Generator gen in list)
				if (gen is T && (gen.enabled || !onlyEnabled)) found.Add((T)(object)gen);
			return found;
		}
	}
}
