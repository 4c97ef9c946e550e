// Stand-in for the MapMagic terrain generator package: the graph node base class, its links and menu attribute.
using System.Collections.Generic;

namespace MapMagic
{
	public enum InoutType { Map, Objects }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class GeneratorMenu : System.Attribute
	{
		public string menu { get; set; }
		public string name { get; set; }
		public bool disengageable { get; set; }
		public string helpLink { get; set; }
	}

	/// <summary>
	/// A node of the graph. Generate reads its Inputs from the results (what the linked Outputs of
	/// earlier nodes set) and sets its Outputs there, so the list order is the run order.
	/// </summary>
	[System.Serializable]
	public abstract class Generator
	{
		public bool enabled = true;
		[System.NonSerialized] public Layout layout = new Layout();

		public virtual IEnumerable<Input> Inputs() { yield break; }
		public virtual IEnumerable<Output> Outputs() { yield break; }

		public abstract void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float, bool> stop = null);

		public virtual void OnGUI(GeneratorsAsset gens) { }

		[System.Serializable]
		public class Input
		{
			public InoutType type;
			/// <summary>The Output this input reads; null when unlinked.</summary>
			public Output link;

			public Input(InoutType type) { this.type = type; }

			public void Link(Output output)
			{
				if (output != null && output.type != type)
					throw new System.ArgumentException("Cannot link a " + output.type + " output to a " + type + " input.");
				link = output;
			}

			/// <summary>What the linked output set in these results; null when unlinked or not set.</summary>
			public object GetObject(Chunk.Results results) { return link == null ? null : results.Get(link); }

			public void DrawIcon(Layout layout, string label = null) { }
		}

		[System.Serializable]
		public class Output
		{
			public InoutType type;

			public Output(InoutType type) { this.type = type; }

			public void SetObject(Chunk.Results results, object obj) { results.Set(this, obj); }

			public void DrawIcon(Layout layout, string label = null) { }
		}
	}
}
