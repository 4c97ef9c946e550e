// Stand-in for the Unity engine: Terrain and TerrainData, a height map over a size, with splat
// (alpha) maps; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public Material materialTemplate;
        public float heightmapPixelError = 5f;

    }

    public sealed class TerrainData : Object
    {
        int resolution = 33;
        float[,] heights = new float[33, 33];
        int alphaResolution = 16;
        float[,,] alphamaps = new float[16, 16, 0];

        public Vector3 size = new Vector3(1000f, 600f, 1000f);

        /// <summary>
        /// Height samples per side; setting it clears the heights, as in Unity.
        /// </summary>
        public int heightmapResolution
        {
            get { return resolution; }
            set
            {
                resolution = Mathf.Clamp(value, 33, 4097);
                heights = new float[resolution, resolution];
            }
        }

        public int alphamapWidth { get { return alphaResolution; } }
        public int alphamapHeight { get { return alphaResolution; } }
        public int alphamapLayers { get { return alphamaps.GetLength(2); } }

        /// <summary>
        /// The local box the heights fill: x and z over the size, y from the lowest to the highest height.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                float min = float.MaxValue, max = float.MinValue;
                foreach (float h in heights)
                {
                    min = Math.Min(min, h);
                    max = Math.Max(max, h);
                }
                Bounds b = new Bounds();
                b.min = new Vector3(0f, min * size.y, 0f);
                b.max = new Vector3(size.x, max * size.y, size.z);
                return b;
            }
        }

        /// <summary>
        /// Heights 0..1 of size.y, indexed [z, x] as Unity does.
        /// </summary>
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int z = 0; z < values.GetLength(0); z++)
                for (int x = 0; x < values.GetLength(1); x++) heights[yBase + z, xBase + x] = Mathf.Clamp01(values[z, x]);
        }

        /// <summary>
        /// The height in world units above the terrain's base at a point given as 0..1 of the size.
        /// </summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (resolution - 1), fz = Mathf.Clamp01(y) * (resolution - 1);
            int x0 = Math.Min((int)fx, resolution - 2), z0 = Math.Min((int)fz, resolution - 2);
            float tx = fx - x0, tz = fz - z0;
            float bottom = heights[z0, x0] + (heights[z0, x0 + 1] - heights[z0, x0]) * tx;
            float top = heights[z0 + 1, x0] + (heights[z0 + 1, x0 + 1] - heights[z0 + 1, x0]) * tx;
            return (bottom + (top - bottom) * tz) * size.y;
        }

        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            float du = 1f / (resolution - 1), dv = 1f / (resolution - 1);
            float dx = (GetInterpolatedHeight(x + du, y) - GetInterpolatedHeight(x - du, y)) / (2f * du * size.x);
            float dz = (GetInterpolatedHeight(x, y + dv) - GetInterpolatedHeight(x, y - dv)) / (2f * dv * size.z);
            return new Vector3(-dx, 1f, -dz).normalized;
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] result = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) result[j, i, l] = alphamaps[y + j, x + i, l];
            return result;
        }

        public void RefreshPrototypes() { }
    }
}
