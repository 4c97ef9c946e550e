// Stand-in for the MapMagic terrain generator package: the editor's node drawing. It draws nothing here.
using UnityEngine;

namespace MapMagic
{
	public class Layout
	{
		/// <summary>The share of a line the value field takes.</summary>
		public float fieldSize = 0.5f;

		public void Par(int height = 18) { }

		public void Field<T>(ref T src, string label = null, Rect rect = default, float min = -2147483648, float max = 2147483647, bool limit = true) { }
	}
}
