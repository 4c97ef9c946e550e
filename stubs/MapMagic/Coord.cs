// Stand-in for the MapMagic terrain generator package: integer cell coordinates and cell rectangles.
namespace MapMagic
{
	[System.Serializable]
	public struct Coord
	{
		public int x;
		public int z;

		public Coord(int x, int z) { this.x = x; this.z = z; }

		public static Coord operator +(Coord a, Coord b) { return new Coord(a.x + b.x, a.z + b.z); }
		public static Coord operator -(Coord a, Coord b) { return new Coord(a.x - b.x, a.z - b.z); }

		public override string ToString() { return "(" + x + ", " + z + ")"; }
	}

	[System.Serializable]
	public struct CoordRect
	{
		public Coord offset;
		public Coord size;

		public CoordRect(Coord offset, Coord size) { this.offset = offset; this.size = size; }
		public CoordRect(int offsetX, int offsetZ, int sizeX, int sizeZ) : this(new Coord(offsetX, offsetZ), new Coord(sizeX, sizeZ)) { }

		public Coord Min { get { return offset; } }
		/// <summary>One past the last cell, as loops run min <= x < max.</summary>
		public Coord Max { get { return offset + size; } }

		public override string ToString() { return "(offset " + offset + ", size " + size + ")"; }
	}
}
