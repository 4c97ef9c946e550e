// Stand-in for the MapMagic terrain generator package: the objects (points) that object generators pass on.
using System.Collections.Generic;
using UnityEngine;

namespace MapMagic
{
	public class SpatialObject
	{
		/// <summary>In cells, x and z of the terrain.</summary>
		public Vector2 pos;
		public float height;
		/// <summary>Degrees around the vertical axis.</summary>
		public float rotation;
		public float size;
		public int id;
	}

	/// <summary>
	/// The objects of a square of cells. They are kept in one list, in insertion order: nothing here
	/// looks objects up by cell, so resolution is only kept for the callers.
	/// </summary>
	public class SpatialHash
	{
		public Vector2 offset;
		public float size;
		public int resolution;

		List<SpatialObject> objs = new List<SpatialObject>();

		public SpatialHash(Vector2 offset, float size, int resolution)
		{
			this.offset = offset;
			this.size = size;
			this.resolution = resolution;
		}

		public int Count { get { return objs.Count; } }

		public void Add(Vector2 pos, float height, float rotation, float size, int id = -1)
		{
			objs.Add(new SpatialObject { pos = pos, height = height, rotation = rotation, size = size, id = id });
		}

		public IEnumerable<SpatialObject> AllObjs() { return objs; }
	}
}
