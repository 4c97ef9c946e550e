using UnityEngine;

/// <summary>
/// The moon's map. An area's seed is its coordinates, x * 1000 + z, in degrees on a 5-degree grid;
/// each area has a terrain type, from -1 (the fixed first area) to 11, types below 3 being free; the
/// areas in reach are a band of latitude from 0 down along the path that grows with each path area
/// completed.
/// </summary>
public static class Moon
{
    const int TYPE_COUNT = 12;
    const int FREE_TYPES = 3;
    const int REACH_PER_PATH_AREA = 10;
    const int MIN_REACH = 5;

    public static int[] SeedToCoordinate(int seed)
    {
        return new int[] { seed / 1000, seed % 1000 };
    }

    public static int CoordinatesToSeed(int x, int z)
    {
        return x * 1000 + z;
    }

    public static int CoordinatesToArea(int x, int z)
    {
        int seed = CoordinatesToSeed(x, z);
        if (seed == Settings.FIRST_LEVEL_SEED) return Settings.FIXED_LEVEL;
        // Path areas take the free types in turn, so the path can be ridden without the full moon.
        int pathIndex = Settings.AreaOnPathIndex(seed);
        if (pathIndex > 0) return (pathIndex - 1) % FREE_TYPES;
        return (int)((uint)(x * 73856093 ^ z * 19349663) % TYPE_COUNT);
    }

    public static int CoordinatesToArea(int x, int z, ref bool inRange, int areasCompletedOnPath)
    {
        int degreesFromStart = (360 - x) % 360;
        inRange = degreesFromStart <= Mathf.Max(MIN_REACH, areasCompletedOnPath * REACH_PER_PATH_AREA);
        return CoordinatesToArea(x, z);
    }

    public static int SeedToArea(int seed)
    {
        int[] coordinates = SeedToCoordinate(seed);
        return CoordinatesToArea(coordinates[0], coordinates[1]);
    }

    public static int GetCurrentArea()
    {
        return SeedToArea(Settings.GetLastLoadedAreaSeed());
    }

    public static float[] DegreeCoordinatesToRad(int[] coordinates)
    {
        return new float[] { coordinates[0] * Mathf.Deg2Rad, coordinates[1] * Mathf.Deg2Rad };
    }
}
