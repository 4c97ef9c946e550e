// Stand-in for the MapMagic terrain generator package: one generated piece of terrain, its results and size.
using System.Collections.Generic;

namespace MapMagic
{
	public class Chunk
	{
		/// <summary>
		/// What one generation of a chunk produced: the object each Output set, keyed by the Output.
		/// The output nodes (HeightOutput, ObjectOutput) record their input keyed by the node itself.
		/// </summary>
		public class Results
		{
			public Dictionary<object, object> objects = new Dictionary<object, object>();

			public object Get(object key)
			{
				object obj;
				objects.TryGetValue(key, out obj);
				return obj;
			}

			public void Set(object key, object obj) { objects[key] = obj; }
		}

		public struct Size
		{
			/// <summary>Cells along a side.</summary>
			public int resolution;
			/// <summary>World size of the chunk along a side.</summary>
			public float dimensions;
			/// <summary>World height of a map value of 1.</summary>
			public float height;

			public Size(int resolution, float dimensions, float height)
			{
				this.resolution = resolution;
				this.dimensions = dimensions;
				this.height = height;
			}

			/// <summary>A seed of the rect: the same for the same rect, different for different rects.</summary>
			public int Seed(CoordRect rect)
			{
				unchecked
				{
					int h = rect.offset.x;
					h = h * 92821 + rect.offset.z;
					h = h * 92821 + rect.size.x;
					h = h * 92821 + rect.size.z;
					return h ^ (h >> 15);
				}
			}
		}
	}
}
