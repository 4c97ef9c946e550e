// Stand-in for the MapMagic terrain generator package: a float map over a rectangle of cells.
using UnityEngine;

namespace MapMagic
{
	public class Matrix
	{
		public CoordRect rect;
		/// <summary>Row after row along z, each row rect.size.x cells along x.</summary>
		public float[] array;

		public Matrix(CoordRect rect)
		{
			this.rect = rect;
			array = new float[rect.size.x * rect.size.z];
		}

		/// <summary>By absolute cell coordinates: rect.offset is the first cell.</summary>
		public float this[int x, int z]
		{
			get { return array[Index(x, z)]; }
			set { array[Index(x, z)] = value; }
		}

		/// <summary>The cell the position falls in, clamped into the rect.</summary>
		public float this[Vector2 pos]
		{
			get
			{
				int x = Mathf.Clamp(Mathf.FloorToInt(pos.x), rect.offset.x, rect.offset.x + rect.size.x - 1);
				int z = Mathf.Clamp(Mathf.FloorToInt(pos.y), rect.offset.z, rect.offset.z + rect.size.z - 1);
				return array[Index(x, z)];
			}
		}

		public Matrix Copy()
		{
			Matrix copy = new Matrix(rect);
			System.Array.Copy(array, copy.array, array.Length);
			return copy;
		}

		int Index(int x, int z)
		{
			int lx = x - rect.offset.x, lz = z - rect.offset.z;
			if (lx < 0 || lz < 0 || lx >= rect.size.x || lz >= rect.size.z)
				throw new System.IndexOutOfRangeException("Cell " + x + "," + z + " is outside the matrix rect " + rect);
			return lz * rect.size.x + lx;
		}
	}
}
