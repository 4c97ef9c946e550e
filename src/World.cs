/*
 * Holds the scene's flag set and terrain queries once a generated terrain gets this component.
 * Awake registers the instance, builds flags from TerrainLoader.flagPositions when the scene has
 * none, orders and initializes them from saved progress, and subscribes to game and MapMagic
 * events that OnDisable removes. Arrival and level completion mark flags visited and keep
 * visitedFlags in step, and arrival also saves the area. The remaining methods cast rays down onto
 * the terrain layer to read ground height, normals and splat-map weights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MapMagic;
using GarbageCollect;

public class World : MonoBehaviour
{
	public static World instance;

	/// <summary>
	/// Each mask has only its layer's bit set, e.g. TERRAIN_LAYER 8 gives 1 &lt;&lt; 8 = 256, so a
	/// raycast with it hits that layer alone.
	/// </summary>
	public static LayerMask TERRAIN_MASK = ( 1 << TERRAIN_LAYER );
	public static LayerMask FLAG_MASK = ( 1 << FLAG_LAYER );
	public static LayerMask ROCK_MASK = ( 1 << ROCK_LAYER );
	public static LayerMask OBSTACLE_MASK = ( 1 << OBSTACLE_LAYER );
	public static LayerMask GATE_LAYER_MASK = ( 1 << GATE_LAYER );
	public static LayerMask SKY_LAYER_MASK = ( 1 << SKY_LAYER );
	public static LayerMask MOON_UI_LAYER_MAYSK = ( 1 << MOON_UI_LAYER );
	public static LayerMask JUMP_LAYER_MASK = ( 1 << JUMP_LAYER );
	public static LayerMask BOARD_LAYER_MASK = ( 1 << BOARD_LAYER );

	public const int TERRAIN_LAYER = 8;
	public const int FLAG_LAYER = 11;
	public const int ROCK_LAYER = 12;
	public const int OBSTACLE_LAYER = 19;
	public const int GATE_LAYER = 20;
	public const int SKY_LAYER = 22;
	public const int MOON_UI_LAYER = 15;
	public const int JUMP_LAYER = 23;
	public const int BOARD_LAYER = 9;

	public Flag lastFlag;
	public Flag[] allFlags;

	public int visitedFlags;

	public bool lake;

	void Awake()
	{
		Debug.Log("Initialize world.");
		if ( instance == null )
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}

		// Flags already in the scene are kept; only when none exist are they created from
		// generated positions.
		allFlags = FindObjectsOfType<Flag>();
		if ( allFlags.Length == 0 )
        {
			GenerateFlags();
        }
        InitializeFlags();

		Game.OnArrive += OnArrive;
        Game.OnToggleSettings += OnToggleSettings;
        Game.OnCompleteLevel += OnCompleteLevel;
        Game.OnToggleMenu += OnToggleMenu;
		Game.OnCameraPan += OnCameraPan;
        MapMagic.MapMagic.OnGenerateCompleted += OnGenerateCompleted;
	}

	private void OnCameraPan(bool start)
	{
	}

	private void OnToggleMenu(bool menuOn)
	{
	}

	private void OnCompleteLevel(Flag flag, bool unlockNewArea )
	{
        // The visited check keeps a flag counted once even when OnArrive marked it first.
        bool isNewFlag = !flag.visited;
        if (isNewFlag)
        {
            flag.visited = true;
            visitedFlags++;
        }
    }

	private void OnToggleSettings(bool settingsOn)
	{
		// A re-enable still waiting from the last close must not show the terrain behind settings.
		StopAllCoroutines();
		StartCoroutine(ToggleTerrainForSettingsScreen(settingsOn));
	}

	IEnumerator ToggleTerrainForSettingsScreen(bool settingsOn)
	{
		// Opening hides the terrain at once, while closing waits half a second before showing it
		// again.
		if (settingsOn)
		{
			GetComponent<Terrain>().enabled = false;
        }
        else
		{
			yield return new WaitForSeconds(0.5f);
			GetComponent<Terrain>().enabled = true;
		}
	}

	void OnArrive(Flag flag, bool isNewFlag)
	{
        if (!flag.visited)
        {
            flag.visited = true;
            visitedFlags++;
        }
		lastFlag = flag;
		// The third argument is true only when every flag has been visited.
		Settings.SaveArea( allFlags, flag, visitedFlags == allFlags.Length );
	}

	void GenerateFlags()
	{
		Debug.Log("Generating flags after terrain.");

		Vector3[] flags = TerrainLoader.flagPositions;
		allFlags = new Flag[flags.Length];
		TerrainData terrain = FindObjectOfType<TerrainData>();
		GameObject flagPrefab = (GameObject)Resources.Load("Prefabs/Flag", typeof(GameObject));

		for (int i = 0; i < flags.Length; i++)
		{
			//flag
			GameObject goFlag = Instantiate(flagPrefab);
			Flag flagScript = goFlag.GetComponent<Flag>();
			goFlag.transform.parent = transform;

			allFlags[i] = flagScript;

			//setting flag scale as level scale, 512/370 
			Vector3 worldPos = flags[i] * terrain.bounds.size.x / MapMagic.MapMagic.instance.resolution;
			flagScript.transform.position = worldPos;
		}
	}

	void InitializeFlags()
	{
		//-----------SORT THE FLAGS (yellow flag is first in list)-----------
		List<Flag> flags = new List<Flag>(allFlags);
        // Comparing f2 to f1 sorts by index descending, so the highest index comes first.
        flags.Sort(delegate(Flag f1, Flag f2)
        {
            return f2.index.CompareTo(f1.index);
        }
        );
		allFlags = flags.ToArray();

		int currentSeed = Settings.GetLastLoadedAreaSeed();
		// Letters and saved visits are read by position i below, so each needs at least one entry
		// per flag.
		char[] letters = LetterLoader.LoadLetters(allFlags.Length, currentSeed);

		bool[] visits;
		int saveIndex;
		Settings.GetSavedFlagInArea(out saveIndex, out visits);
		// A saveIndex of -1 means no saved flag, so the first sorted flag becomes the current one.
		if (saveIndex != -1)
		{
			lastFlag = allFlags[saveIndex];
		}
		else
		{
			lastFlag = allFlags[0];
		}

		// Recounted from scratch so visitedFlags matches exactly the visits passed to Init.
		visitedFlags = 0;
		for (int i = 0; i < allFlags.Length; i++)
		{
			allFlags[i].flagLetterIndex = i;
			allFlags[i].Init(allFlags[i] == lastFlag, visits[i], letters[i].ToString() );

            if (allFlags[i].visited)
            {
                visitedFlags++;
            }
		}
	}

	public void SetBumpynessAndFriction(Vector3 worldPos, ref float bumpyness, ref float friction, ref float cliffyness )
	{
        // Zeroed first so every early return reports a surface with no effect.
        bumpyness = 0;
        friction = 0;
        cliffyness = 0;
		

        RaycastHit hit;
		if (!GetGroundAt(worldPos, out hit))
			return;

		Terrain terrain = hit.collider.GetComponent<Terrain>();
		if (terrain == null)
			return;

		
		TerrainData terrainData = terrain.terrainData;
		// Maps the offset into the terrain to a splat-map cell, e.g. 256 units into a 512-unit
		// terrain with a 512-wide map gives cell 256, and the clamp turns 512 into 511.
		int mapX = Mathf.RoundToInt( ((worldPos.x - hit.transform.position.x) / terrainData.size.x) * terrainData.alphamapWidth);
		mapX = Mathf.Clamp(mapX, 0, terrainData.alphamapWidth - 1);

		int mapZ = Mathf.RoundToInt( ((worldPos.z - hit.transform.position.z) / terrainData.size.z) * terrainData.alphamapHeight);
		mapZ = Mathf.Clamp(mapZ, 0, terrainData.alphamapHeight - 1);

		// Reads one cell; the third dimension holds one weight per terrain layer.
		float[,,] splatmapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
		float[] tlerps = new float[splatmapData.GetUpperBound(2) + 1];
		for ( int i = 0; i < tlerps.Length; i++ )
		{
            tlerps[i] = splatmapData[0, 0, i];
		}
		//normal - flat - bumpy - ice
		//red - green - blue - white

		if (tlerps.Length >= 4)
		{
			// A cell fully on layer 2 gives bumpyness 1, friction 3.5 and cliffyness 0.
			bumpyness = ( tlerps[1] * 0.25f ) + tlerps[2] + tlerps[3];
			friction = ( tlerps[0] * 1.5f ) + ( tlerps[1] * 2.5f ) + ( tlerps[2] * 3.5f ) + ( tlerps[3] * 3 );
			cliffyness = tlerps[3];
		}
		else if (tlerps.Length >= 3)
		{
			// With exactly three layers there is no cliffyness; with fewer than three all outputs
			// stay zero.
			bumpyness = ( tlerps[1] * 0.25f ) + tlerps[2];
			friction = ( tlerps[1] * 0.5f ) + ( tlerps[2] );
			cliffyness = 0;
		}
	}
	
	public Vector3 GetGroundAt( Vector3 pos )
	{
		// Together with the 999 offset below, the ray always starts at height 1999 whatever the
		// input height.
		pos.y = 1000;
		RaycastHit hit;
		if (Physics.Raycast( pos + ( Vector3.up * 999 ), Vector3.down, out hit, 999999, TERRAIN_MASK ))
		{
			return hit.point;
		}
		else
		{
			// On a miss the returned point keeps the input x and z but has y set to 1000.
			return pos;
		}
	}

	public bool GetGroundAt(Vector3 pos, out RaycastHit hit )
	{
		pos.y = 1000;
		if (Physics.Raycast(pos + (Vector3.up * 999), Vector3.down, out hit, 999999, TERRAIN_MASK))
		{
			return true;
		}
		else
		{

			return false;
		}
	}

	private void Update()
	{
    }

	public Vector3 TerrainCenter()
	{
		return FindObjectOfType<TerrainData>().bounds.center;
	}

	public Vector3 GetCenterOfFlags()
	{
        // Starts as a zero-size box at the first flag, so that flag's position is always inside
        // even when it is visited and excluded.
        Bounds bound = new Bounds(allFlags[0].transform.position, Vector3.zero );
        // Once every flag is visited all are included; otherwise only unvisited ones widen the
        // box.
        bool includeOld = allFlags.Length == visitedFlags;
        foreach (Flag flag in allFlags)
        {
            if (!flag.GetComponent<Flag>().visited || includeOld)
            {
                bound.Encapsulate(flag.transform.position);
            }
        }

        return bound.center;
	}

	void OnGenerateCompleted(Terrain terrain)
	{
		terrain.gameObject.isStatic = true;
        // Runs for each generated terrain while this component is subscribed, not only the terrain
        // that carries it.
        terrain.gameObject.AddComponent<AmplifyMotionObjectBase>();
	}

	public float GetNormalXAt( Vector3 v )
	{
		RaycastHit hit;
		Physics.Raycast(v + (Vector3.up * 999), Vector3.down, out hit, 9999, TERRAIN_MASK);
		return hit.normal.x;
	}

	public static float PositionToGroundBrightness(Vector3 v, out RaycastHit hit)
	{
        Physics.Raycast(v + (Vector3.up * 999), Vector3.down, out hit, 9999, TERRAIN_MASK);
        Vector3 n = hit.normal.normalized;

        //In 1 = up and 0 = flat
        return Mathf.Clamp01(n.x + 0.5f);
    }
    public static Color GroundBrithnessToColor(float b)
    {
        // Brightness 0 gives (0, 0.1, 0.25) and brightness 1 gives (1.1, 1.05, 1), so red can
        // exceed 1.
        return new Color(b * 1.1f, 0.1f + 0.95f * b, 0.25f + 0.75f * b, 1);
    }


    void OnDisable()
	{
		Game.OnToggleSettings -= OnToggleSettings;
		Game.OnArrive -= OnArrive;
		Game.OnCompleteLevel -= OnCompleteLevel;
        MapMagic.MapMagic.OnGenerateCompleted -= OnGenerateCompleted;
		Game.OnToggleMenu -= OnToggleMenu;
		Game.OnCameraPan -= OnCameraPan;
	}

	public float GetTop()
	{		
		Terrain terrain = GetComponentInChildren<Terrain>();
		// Center plus extents is the top of the data bounds, and adding the transform's y turns it
		// into a world height.
		return terrain.terrainData.bounds.center.y + terrain.transform.position.y + terrain.terrainData.bounds.extents.y;
	}
}
