// Stand-in for the GarbageCollect package: World.cs and TerrainLoader.cs import its namespace but use nothing from it.
namespace GarbageCollect
{
	/// <summary>Only here so the namespace exists: a namespace with no types is not visible from another assembly.</summary>
	public static class GarbageCollectPackage
	{
	}
}
