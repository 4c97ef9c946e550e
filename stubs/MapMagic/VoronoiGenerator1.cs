// Stand-in for the MapMagic terrain generator package: a Voronoi map generator.
using System.Collections.Generic;
using UnityEngine;

namespace MapMagic
{
	/// <summary>
	/// Scatters cellCount seeded points over the rect; each cell gets its distance to the nearest
	/// point, divided by the largest such distance (0 at a point, 1 at the farthest cell), times
	/// intensity.
	/// </summary>
	[System.Serializable]
	[GeneratorMenu(menu = "Map", name = "Voronoi", disengageable = true)]
	public class VoronoiGenerator1 : Generator
	{
		public int seed = 12345;
		public int cellCount = 16;
		public float intensity = 1f;

		public Output output = new Output(InoutType.Map);

		public override IEnumerable<Output> Outputs() { yield return output; }

		public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float, bool> stop = null)
		{
			Matrix matrix = new Matrix(rect);
			if (!enabled || cellCount <= 0) { output.SetObject(results, matrix); return; }
			if (stop != null && stop(0)) return;

			InstanceRandom rnd = new InstanceRandom(seed + this.seed + terrainSize.Seed(rect));
			Vector2[] points = new Vector2[cellCount];
			for (int i = 0; i < cellCount; i++)
				points[i] = new Vector2(rect.offset.x + rnd.Random() * rect.size.x, rect.offset.z + rnd.Random() * rect.size.z);

			float farthest = 0;
			Coord min = rect.Min, max = rect.Max;
			for (int x = min.x; x < max.x; x++)
				for (int z = min.z; z < max.z; z++)
				{
					float nearest = float.MaxValue;
					for (int i = 0; i < cellCount; i++)
					{
						float dx = points[i].x - x, dz = points[i].y - z;
						nearest = Mathf.Min(nearest, dx * dx + dz * dz);
					}
					nearest = Mathf.Sqrt(nearest);
					matrix[x, z] = nearest;
					farthest = Mathf.Max(farthest, nearest);
				}

			if (farthest > 0)
				for (int i = 0; i < matrix.array.Length; i++) matrix.array[i] = matrix.array[i] / farthest * intensity;

			if (stop != null && stop(0)) return;
			output.SetObject(results, matrix);
		}

		public override void OnGUI(GeneratorsAsset gens)
		{
			layout.Par(20);
			output.DrawIcon(layout);
			layout.Par(5);
			layout.Field(ref seed, label: "Seed");
			layout.Field(ref cellCount, label: "Cells", min: 1);
			layout.Field(ref intensity, label: "Intensity");
		}
	}
}
