// Stand-in for the MapMagic terrain generator package: the component that runs the graph and applies it to a Terrain.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MapMagic
{
	/// <summary>
	/// Generates one chunk, the one at 0,0: runs gens.list in order, then writes the HeightOutput
	/// map into a child Terrain and places the ObjectOutput prefabs on it. The fields from
	/// detailDistance on are kept for the callers; nothing here reads them.
	/// </summary>
	public class MapMagic : MonoBehaviour
	{
		public static MapMagic instance;

		public int seed;
		public int resolution = 256;
		public float terrainSize = 512;
		public float terrainHeight = 120;
		public GeneratorsAsset gens;
		public Material customTerrainMaterial;
		public float detailDistance;
		public float treeDistance;
		public float treeBillboardStart;
		public bool instantGenerate;
		public bool generateInfinite;

		public delegate void GenerateStartedEvent();
		public delegate void TerrainEvent(Terrain terrain);
		public static event GenerateStartedEvent OnGenerateStarted;
		public static event TerrainEvent OnGenerateCompleted;
		public static event TerrainEvent OnGenerateFailed;
		public static event TerrainEvent OnApplyCompleted;

		Terrain terrain;
		TerrainData terrainData;
		List<GameObject> placed = new List<GameObject>();

		void OnEnable()
		{
			instance = this;
		}

		/// <summary>Every call generates anew (force changes nothing); a generation still waiting to start is restarted.</summary>
		public void Generate(bool force = false)
		{
			StopAllCoroutines();
			StartCoroutine(GenerateRoutine());
		}

		/// <summary>
		/// Waits a frame so scene objects loaded this frame have started and subscribed, and raises
		/// OnGenerateStarted; the generators run on a later frame, and their result is applied on
		/// the frame after that, as the real generator applies its threads' work.
		/// </summary>
		IEnumerator GenerateRoutine()
		{
			yield return null;
			if (OnGenerateStarted != null) OnGenerateStarted();
			yield return null;

			PrepareTerrain();
			Chunk.Results results = new Chunk.Results();
			CoordRect rect = new CoordRect(0, 0, resolution, resolution);
			Chunk.Size size = new Chunk.Size(resolution, terrainSize, terrainHeight);
			if (!Step(() => { foreach (Generator gen in gens.list) gen.Generate(rect, results, size, seed); })) yield break;
			yield return null;

			if (OnGenerateCompleted != null) OnGenerateCompleted(terrain);
			if (!Step(() => Apply(results))) yield break;
			if (OnApplyCompleted != null) OnApplyCompleted(terrain);
		}

		/// <summary>Runs a step; an exception is logged and raises OnGenerateFailed.</summary>
		bool Step(System.Action step)
		{
			try
			{
				step();
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("MapMagic: generating the terrain failed: " + e);
				if (OnGenerateFailed != null) OnGenerateFailed(terrain);
				return false;
			}
		}

		/// <summary>Creates the child Terrain once; every generation sets its resolution, size and material.</summary>
		void PrepareTerrain()
		{
			if (terrain == null)
			{
				GameObject go = new GameObject("Terrain");
				go.layer = gameObject.layer;
				go.transform.SetParent(transform, false);
				go.transform.localPosition = Vector3.zero;
				if (terrainData == null) terrainData = new TerrainData();
				terrain = go.AddComponent<Terrain>();
				terrain.terrainData = terrainData;
				go.AddComponent<TerrainCollider>().terrainData = terrainData;
			}
			// The resolution before the size, the order Unity needs.
			terrainData.heightmapResolution = resolution + 1;
			terrainData.size = new Vector3(terrainSize, terrainHeight, terrainSize);
			terrain.materialTemplate = customTerrainMaterial;
		}

		void Apply(Chunk.Results results)
		{
			// Heights are sampled at cell x,z; the edge row and column take the last cell. Several
			// height outputs add up.
			float[,] heights = new float[resolution + 1, resolution + 1];
			foreach (HeightOutput output in gens.GeneratorsOfType<HeightOutput>())
			{
				Matrix map = results.Get(output) as Matrix;
				if (map == null) continue;
				for (int z = 0; z <= resolution; z++)
					for (int x = 0; x <= resolution; x++)
						heights[z, x] += map[new Vector2(x, z)];
			}
			for (int z = 0; z <= resolution; z++)
				for (int x = 0; x <= resolution; x++)
					heights[z, x] = Mathf.Clamp01(heights[z, x]);
			terrainData.SetHeights(0, 0, heights);

			// Deactivated too, as Destroy waits for the end of the frame: the apply handlers see only the new ones.
			foreach (GameObject go in placed)
				if (go != null) { go.SetActive(false); Destroy(go); }
			placed.Clear();

			float cellSize = terrainSize / resolution;
			foreach (ObjectOutput output in gens.GeneratorsOfType<ObjectOutput>())
			{
				SpatialHash hash = results.Get(output) as SpatialHash;
				if (output.prefab == null || hash == null) continue;
				foreach (SpatialObject obj in hash.AllObjs())
				{
					float x = obj.pos.x * cellSize, z = obj.pos.y * cellSize;
					float y = terrainData.GetInterpolatedHeight(x / terrainSize, z / terrainSize);
					Transform copy = Instantiate(output.prefab);
					copy.SetParent(terrain.transform, false);
					copy.position = terrain.transform.position + new Vector3(x, y, z);
					copy.rotation = Quaternion.Euler(0, obj.rotation, 0);
					copy.localScale = new Vector3(obj.size, obj.size, obj.size);
					placed.Add(copy.gameObject);
				}
			}
		}

		void OnDestroy()
		{
			// TerrainData is an asset: it would outlive this object.
			if (terrainData != null) Destroy(terrainData);
		}
	}
}
