// Stand-in for the MapMagic terrain generator package: the output nodes the graph ends in.
using System.Collections.Generic;
using UnityEngine;

namespace MapMagic
{
	/// <summary>An output node records its input for MapMagic to apply.</summary>
	[System.Serializable]
	public abstract class OutputGenerator : Generator
	{
		public Input input;

		protected OutputGenerator(InoutType type) { input = new Input(type); }

		public override IEnumerable<Input> Inputs() { yield return input; }

		public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float, bool> stop = null)
		{
			if (!enabled || (stop != null && stop(0))) return;
			results.Set(this, input.GetObject(results));
		}
	}

	/// <summary>Its input map (0..1 of the terrain height) becomes the terrain's heights when MapMagic applies.</summary>
	[System.Serializable]
	[GeneratorMenu(menu = "Output", name = "Height", disengageable = true)]
	public class HeightOutput : OutputGenerator
	{
		public HeightOutput() : base(InoutType.Map) { }
	}

	/// <summary>Each object of its input becomes an instance of prefab when MapMagic applies.</summary>
	[System.Serializable]
	[GeneratorMenu(menu = "Output", name = "Objects", disengageable = true)]
	public class ObjectOutput : OutputGenerator
	{
		public Transform prefab;

		public ObjectOutput() : base(InoutType.Objects) { }
	}
}
