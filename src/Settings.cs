/*
 * Persists game progress and preferences in Unity PlayerPrefs under "data…" keys, and most setters
 * raise OnUpdateSettings afterwards so listeners can re-read what they need. Completed areas are
 * kept as a count-prefixed list: dataTotalCompletedAreas holds n, and dataCompletedArea_0 to n-1
 * hold seeds in completion order, with a separate counter for seeds on PATH_LEVEL_SEEDS. Progress
 * inside one area (visited flags, last flag index, completed bit) is written by SaveArea, read by
 * GetSavedFlagInArea and cleared by LoadNewArea when the player switches area.
 */
using UnityEngine;
using System;


public static class Settings
{
    static bool dataLoaded = false;

    public delegate void UpdateSettings();
    /// <summary>
    /// Raised with no arguments, so subscribers re-query the getters; DeleteAll raises it twice,
    /// once through SetFullMoonUnlocked and once itself.
    /// </summary>
    public static event UpdateSettings OnUpdateSettings;

    public const int FIRST_LEVEL_SEED = 0;
    public const int FIXED_LEVEL = -1;
    /// <summary>
    /// The path has 21 entries, and that length bounds the debug step helpers; lookups return the
    /// first match, so the repeated 185355 resolves to index 18.
    /// </summary>
    public static int[] PATH_LEVEL_SEEDS = new int[] { FIRST_LEVEL_SEED,
        355005, 345355, 335005, 325355, 315005, 305355, 295005, 285355,
        275005, 265355, 255005, 245355, 235005, 225355, 215005, 205355,
        195005, 185355, 185355, 180000};

    public static int GetLastLoadedAreaSeed()
    {
        // The first call stores the first level seed, so the key exists for later reads.
        if (PlayerPrefs.HasKey("dataLoadedArea")) return PlayerPrefs.GetInt("dataLoadedArea");
        PlayerPrefs.SetInt("dataLoadedArea", FIRST_LEVEL_SEED);
        return FIRST_LEVEL_SEED;
    }

    public static void LoadNewArea(int seed)
    {
        // Afterwards GetSavedFlagInArea returns defaults: no visited flags, last index -1, not
        // completed. Nothing here calls Save.
        PlayerPrefs.SetInt("dataLoadedArea", seed);
        PlayerPrefs.DeleteKey("dataSavedLastFlagIndex");
        for (int i = 0; i < Flag.MAX_FLAG_NUMBER; i++) PlayerPrefs.DeleteKey("dataSavedFlag_" + i);
        PlayerPrefs.DeleteKey("dataSavedLastFlagIndex");
        PlayerPrefs.DeleteKey("dataAreaCompleted");
    }

    public static void DebugUnlockNextAreaOnPath()
    {
        // Only debug builds change the unlock; other builds just move the path count.
        if(Debug.isDebugBuild) SetFullMoonUnlocked(true);
        int completedAreas = GetAreasCompletedOnPath();
        // Example: with 3 path areas completed, this rebuilds the list from the first 4 path
        // seeds.
        if (completedAreas < PATH_LEVEL_SEEDS.Length) DebugSetAreasOnPath(completedAreas + 1);
    }

    public static void DebugLockCurrentAreaOnPath()
    {
        if (Debug.isDebugBuild) SetFullMoonUnlocked(false);
        int completedAreas = GetAreasCompletedOnPath();
        if (completedAreas > 0) DebugSetAreasOnPath(completedAreas - 1);
    }

    public static void DebugSetAreasOnPath(int num)
    {
        // Only the counts are removed; old dataCompletedArea_i entries stay stored but fall
        // outside the new count, so readers ignore them.
        PlayerPrefs.DeleteKey("dataTotalCompletedAreas");
        PlayerPrefs.DeleteKey("dataAreaCompleted");
        PlayerPrefs.DeleteKey("dataSavedLastFlagIndex");
        PlayerPrefs.DeleteKey("dataAreasCompletedOnPath");
        PlayerPrefs.DeleteKey("dataSavedLastFlagIndex");
        for (int i = 0; i < num && i < PATH_LEVEL_SEEDS.Length; i++)
        {
            // Each call saves and raises the event, and one more event follows the loop.
            SetCompletedArea(PATH_LEVEL_SEEDS[i]);
        }
        if (OnUpdateSettings != null) OnUpdateSettings();
    }

    // On load new saved area
    // Load marker state for flags
    public static bool GetSavedFlagInArea(out int savedLastFlagIndex, out bool[] visitedFlags)
    {
        // Visited Flags
        visitedFlags = new bool[Flag.MAX_FLAG_NUMBER];
        for (int i = 0; i < Flag.MAX_FLAG_NUMBER; i++)
        {
            // Indices that SaveArea never wrote read as unvisited through the default 0.
            visitedFlags[i] = PlayerPrefs.GetInt("dataSavedFlag_" + i, 0) == 1;
        }
        savedLastFlagIndex = PlayerPrefs.GetInt("dataSavedLastFlagIndex", -1);
        // This is the completed bit for the area last saved, not a lookup by seed.
        return PlayerPrefs.GetInt("dataAreaCompleted", 0) == 1;
    }

    public static bool GetAreaCompleted(int seed)
    {
        int totalCompletedAreas = PlayerPrefs.GetInt("dataTotalCompletedAreas", 0);
        // A linear scan of the stored list, so its cost grows with the number of completions.
        for (int i = 0; i < totalCompletedAreas; i++)
        {
            int completedAreaSeed = PlayerPrefs.GetInt("dataCompletedArea_" + i, -1);
            if (completedAreaSeed == seed) return true;
        }
        return false;
    }

    public static bool AreaSeedIsOnPath(int seed)
    {
        for (int i = 0; i < PATH_LEVEL_SEEDS.Length; i++)
        {
            if (seed == PATH_LEVEL_SEEDS[i]) return true;
        }
        return false;
    }

    public static int AreaOnPathIndex(int seed)
    {
        for (int i = 0; i < PATH_LEVEL_SEEDS.Length; i++)
        {
            if (seed == PATH_LEVEL_SEEDS[i]) return i;
        }
        return -1;
    }

    public static  void SaveArea(Flag[] allFlags, Flag lastFlag, bool areaCompleted)
    {
        // Save visited flags
        for (int i = 0; i < allFlags.Length; i++)
        {
            // Flags are keyed by their position in allFlags, so callers must pass them in the same
            // order every time for GetSavedFlagInArea to line them up.
            PlayerPrefs.SetInt("dataSavedFlag_" + i, allFlags[i].visited ? 1 : 0);
        }
        PlayerPrefs.SetInt("dataAreaCompleted", areaCompleted ? 1 : 0);

        // lastFlag must not be null, because its index is read directly.
        PlayerPrefs.SetInt("dataSavedLastFlagIndex", lastFlag.flagLetterIndex);

        PlayerPrefs.Save();
    }

    public static int[] GetCompletedAreaSeeds()
    {
        // Returns an empty array when nothing has been completed yet.
        int n = PlayerPrefs.GetInt("dataTotalCompletedAreas", 0);
        int[] result = new int[n];
        for (int i = 0; i < n; i++)
        {
            result[i] = PlayerPrefs.GetInt("dataCompletedArea_" + i, -1);
        }
        return result;
    }

    public static float GetRecordDistance()
    {
        return PlayerPrefs.GetFloat("dataRecordDistance", 0);
    }

    public static bool UpdateRecordDistance(float f)
    {
        float recordDistance = GetRecordDistance();
        // The comparison is strict: a tie or a lower value leaves the record unchanged, returns
        // false and does not save.
        if (f > recordDistance)
        {
            PlayerPrefs.SetFloat("dataRecordDistance", f);
            PlayerPrefs.Save();
            return true;
        }
        else return false;
    }

    public static int GetTotalCompletedAreas()
    {
        return PlayerPrefs.GetInt("dataTotalCompletedAreas", 0);
    }

    public static int GetAreasCompletedOnPath()
    {
        return PlayerPrefs.GetInt("dataAreasCompletedOnPath", 0);
    }

    /// <summary>
    /// Returns the first seed after the match that is not the same seed again (the path lists
    /// 185355 twice); the caller must pass a seed that is on the path and not the last one, or the
    /// index runs past the array.
    /// </summary>
    public static int GetNextSeedOnPath(int seed)
    {
        int i = 0;
        for (; i < PATH_LEVEL_SEEDS.Length; i++)
        {
            if (PATH_LEVEL_SEEDS[i] == seed) break;
        }

        while (PATH_LEVEL_SEEDS[i] == seed) i++;
        return PATH_LEVEL_SEEDS[i];
    }

    /// <summary>
    /// Appends the seed at the old count and then increments the count, which keeps the keys
    /// contiguous. Example: with count 3 and new path seed 345355, it writes dataCompletedArea_3
    /// and count 4, adds 1 to the path counter and returns true. A seed already in the list still
    /// saves and raises the event but changes nothing.
    /// </summary>
    public static bool SetCompletedArea(int seed)
    {
        bool pathAreaCompleted = false;

        int totalCompletedAreas = PlayerPrefs.GetInt("dataTotalCompletedAreas", 0);
        bool found = GetAreaCompleted(seed);

        if (!found)
        {
            Debug.Log("seed " + seed + "    " + AreaSeedIsOnPath(seed));
            if (AreaSeedIsOnPath(seed))
            {
                int areasCompletedOnPath = PlayerPrefs.GetInt("dataAreasCompletedOnPath", 0);
                PlayerPrefs.SetInt("dataAreasCompletedOnPath", areasCompletedOnPath + 1);
                pathAreaCompleted = true;
            }
            PlayerPrefs.SetInt("dataTotalCompletedAreas", totalCompletedAreas + 1);
            PlayerPrefs.SetInt("dataCompletedArea_" + totalCompletedAreas, seed);
        }
        else
        {
            Debug.Log("Area already completed.");
        }
        PlayerPrefs.Save();

        if (OnUpdateSettings != null) OnUpdateSettings();
        return pathAreaCompleted;
    }

    public static bool GetSFXOn()
    {
        // A missing key counts as on.
        return PlayerPrefs.GetInt("dataSFXOn", 1) == 1;
    }

    public static void SetSFXOn(bool b)
    {
        PlayerPrefs.SetInt("dataSFXOn", b ? 1 : 0);
        PlayerPrefs.Save();
        if (OnUpdateSettings != null) OnUpdateSettings();
    }

    public static bool GetMusicOn()
    {
        return PlayerPrefs.GetInt("dataMusicOn", 1) == 1;
    }

    public static bool GetFullMoonUnlocked()
    {
        // Unlocked only when the stored string equals the exact marker that SetFullMoonUnlocked
        // writes; an absent key reads as "0" and is locked.
        return PlayerPrefs.GetString("dataFullMoonUnlocked", "0") == "qKah8Sz7Ut";
    }

    public static void SetFullMoonUnlocked(bool b)
    {
        if (b)
        {
            PlayerPrefs.SetString("dataFullMoonUnlocked", "qKah8Sz7Ut");
        }
        else
        {
            // Locking deletes the key instead of writing another value.
            PlayerPrefs.DeleteKey("dataFullMoonUnlocked");
        }
        PlayerPrefs.Save();
        if (OnUpdateSettings != null) OnUpdateSettings();
    }

    public static void SetMusicOn(bool b)
    {
        PlayerPrefs.SetInt("dataMusicOn", b ? 1 : 0);
        PlayerPrefs.Save();
        if (OnUpdateSettings != null) OnUpdateSettings();
    }

    public static int GetQuality()
    {
        // Returns -1 when never set, which tells "unset" apart from the 0 and 1 written by
        // SetHighQualityOn.
        return PlayerPrefs.GetInt("dataHighQuality", -1);
    }
		
	public static bool GetInvertControlsOn()
	{
		return PlayerPrefs.GetInt("dataInvertControls", 0) == 1;
	}	

    public static int GetGameOverTutorialShownCount()
    {
        return PlayerPrefs.GetInt("dataGameOverTutorialShownCount", 0);
    }

    public static void ShowGameOverTutorial()
    {
        // Nothing here calls Save.
        PlayerPrefs.SetInt("dataGameOverTutorialShownCount", GetGameOverTutorialShownCount() + 1);
    }

    public static void SetHighQualityOn(bool b)
    {
        PlayerPrefs.SetInt("dataHighQuality", b ? 1 : 0);
        PlayerPrefs.Save();
        if (OnUpdateSettings != null) OnUpdateSettings();
    }
		

	public static void SetInvertControlsOn(bool b)
	{
        Debug.Log("Invert: " + b);
		PlayerPrefs.SetInt("dataInvertControls", b ? 1 : 0);
		PlayerPrefs.Save();
		if (OnUpdateSettings != null) OnUpdateSettings();
	}	



    public static void DeleteAll()
    {
        // The unlock is read before the wipe and written back after it, so it survives the reset.
        bool fm = GetFullMoonUnlocked();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        SetFullMoonUnlocked(fm);
        if (OnUpdateSettings != null) OnUpdateSettings();
    }
}
