// Stand-in for the MapMagic terrain generator package: the output nodes the graph ends in.
using System.Collections.Generic;
using UnityEngine;

namespace MapMagic
{
	/// <summary>Its input map (0..1 of the terrain height) becomes the terrain's heights when MapMagic applies.</summary>
	[System.Serializable]
	[GeneratorMenu(menu = "Output", name = "Height", disengageable = true)]
	public class HeightOutput : Generator
	{
		public Input input = new Input(InoutType.Map);

		public override IEnumerable<Input> Inputs() { yield return input; }

		public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float, bool> stop = null)
		{
			if (!enabled || (stop != null && stop(0))) return;
			results.Set(this, input.GetObject(results));
		}

		public override void OnGUI(GeneratorsAsset gens)
		{
			layout.Par(20);
			input.DrawIcon(layout, "Height");
		}
	}

	/// <summary>Each object of its input becomes an instance of prefab when MapMagic applies.</summary>
	[System.Serializable]
	[GeneratorMenu(menu = "Output", name = "Objects", disengageable = true)]
	public class ObjectOutput : Generator
	{
		public Input input = new Input(InoutType.Objects);
		public Transform prefab;

		public override IEnumerable<Input> Inputs() { yield return input; }

		public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float, bool> stop = null)
		{
			if (!enabled || (stop != null && stop(0))) return;
			results.Set(this, input.GetObject(results));
		}

		public override void OnGUI(GeneratorsAsset gens)
		{
			layout.Par(20);
			input.DrawIcon(layout, "Objects");
			layout.Field(ref prefab, label: "Prefab");
		}
	}
}
