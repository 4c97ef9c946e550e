/*
 * Drives the first terrain build for the saved area and then hands off to the main scene. Start
 * picks the MapMagic seed from the stored area seed, hooks the generation events and starts
 * generation. The first applied terrain gets a World component, and LoadSceneDelayed waits for
 * that World to register itself before loading Main and switching MapMagic to instant, infinite
 * generation. The object survives scene loads, so the coroutine and handlers keep running across
 * the switch until OnDisable removes the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MapMagic;
using GarbageCollect;


public class TerrainLoader : MonoBehaviour
{
	public static Vector3[] flagPositions;
	public float levelDefaultEnergy = 40;
    public bool forceUpdate;
	public static int seed;

	public float depthFogAmount;
	public bool lake;
	private bool mainSceneLoaded;

	void Start()
	{
		Flag.flagIndex = 0;
		// Without this the object would be destroyed when Main loads, stopping LoadSceneDelayed
		// before it turns on instant and infinite generation.
		DontDestroyOnLoad( this.gameObject );

		Camera camera = GameObject.FindObjectOfType<Camera>();
		if ( camera != null )
		{
			camera.cullingMask = 0; //so that it doesn't render the "terrain is generating" info
		}

		// Load a blank scene to get the default MapMagic prefab settings.
		if ( LoadingCanvas.instance == null )
			UnityEngine.SceneManagement.SceneManager.LoadScene( "terrainDefaults", UnityEngine.SceneManagement.LoadSceneMode.Additive );

		// Set some MapMagic shortcuts.
		MapMagic.MapMagic.instance.customTerrainMaterial.DisableKeyword( "EDITOR_MODE" );
		MapMagic.MapMagic.instance.detailDistance = 40;
		MapMagic.MapMagic.instance.treeDistance = 300;
		MapMagic.MapMagic.instance.treeBillboardStart = 300;

        seed = Settings.GetLastLoadedAreaSeed();

        bool pathSeed = Settings.AreaSeedIsOnPath(seed);

        Debug.Log("Area is on path: " + pathSeed);

        // Only the PATH_LEVEL_SEEDS[3] area is given a fixed generator seed; every other area,
        // including PATH_LEVEL_SEEDS[1], passes its stored seed through unchanged.
        if (seed == Settings.PATH_LEVEL_SEEDS[1])
        {
            MapMagic.MapMagic.instance.seed = seed;
        }
        else if (seed == Settings.PATH_LEVEL_SEEDS[3])
        {
            MapMagic.MapMagic.instance.seed = 1201;
        }
        else
        {
            MapMagic.MapMagic.instance.seed = seed;
        }

        FlagGenerator.FlagsForThiAreaGenerated = false;

        // Set the event handlers and update.
        MapMagic.MapMagic.OnGenerateFailed += OnGenerateFailed;
        // Both handlers are attached before Generate so the events of this first build are caught.
        MapMagic.MapMagic.OnApplyCompleted += OnApplyCompleted;

        int[] coordinate = Moon.SeedToCoordinate(seed);
        Debug.Log("Saved coordinates, X: " + coordinate[0] + "  Z:" + coordinate[1]);

		MapMagic.MapMagic.instance.Generate(true);

        Debug.Log("Wait for terrain to generate. Seed: " + seed + " Coordinates X:" + coordinate[0] + " Y:" + coordinate[1]);
	}

	void SetMapMagicProperties()
	{
		List<VoronoiGenerator1> voronois = MapMagic.MapMagic.instance.gens.GeneratorsOfType<VoronoiGenerator1>(true, true);
		foreach (VoronoiGenerator1 voronoi in voronois)
		{
		}
	}

	void OnApplyCompleted(Terrain terrain)
	{
        terrain.heightmapPixelError = 12;

		// We are set. Load the rest of the game.
		terrain.gameObject.isStatic = true;
		// Several terrains can report completion; the flag lets only the first set the fog, attach
		// World and start the scene load.
		if ( mainSceneLoaded )
			return;
		Shader.SetGlobalFloat( "_HeightFogAmount", depthFogAmount );
		// Adding World runs its Awake, which sets World.instance that LoadSceneDelayed polls for.
		terrain.gameObject.AddComponent<World>();
		StartCoroutine( LoadSceneDelayed() );
		mainSceneLoaded = true;
	}

	IEnumerator LoadSceneDelayed()
    {
        while (World.instance == null)
		    yield return 0;
		
		// The extra frame gives World's setup a chance to finish before its lake field is written.
		yield return 0;
		World.instance.lake = lake;

        Debug.Log("Terrain completed. Loading everything else.");
		// Main loads in single mode, replacing the current scenes while this object lives on.
		UnityEngine.SceneManagement.SceneManager.LoadScene( "Main" );

		yield return 0;
		// Set one frame after the load request so the switch happens after the new scene has begun
		// loading.
		MapMagic.MapMagic.instance.instantGenerate = true;
		MapMagic.MapMagic.instance.generateInfinite = true;
	}

	public void AssignDetailMeshFix( Terrain terrain )
	{
		// Any of these loads returning null makes the following lines throw.
		Material material = Resources.Load<Material>( "Terrain/Detail Rock" );
		Shader shader = Resources.Load<Shader>( "Terrain/Terrain Detail" );
		Texture2D baked = Resources.Load<Texture2D>( "Terrain/rock_detail_baked" );
		material.shader = shader;
		material.SetTexture("_MainTex", baked);
		// Assigns the shared material to the prefabs DetailRock1, DetailRock2 and DetailRock3.
		for ( int i = 0; i < 3; i++ )
		{
			GameObject go = Resources.Load<GameObject>( "Terrain/DetailRock" + ( i + 1 ) );
			go.GetComponent<Renderer>().material = material;
			Debug.Log( "Detail mesh fix " + i );
		}
		// Makes the terrain pick up the changed detail prototypes.
		terrain.terrainData.RefreshPrototypes();
	}

	/// <summary>
	/// Any generation failure switches the saved area to the first level's, then quits.
	/// </summary>
	void OnGenerateFailed(Terrain terrain)
	{
		Debug.LogError("ERROR GENERATING TERRAIN. QUITTING APP.");

		// The saved area is changed before quitting so the failing seed is not the one stored.
		Settings.LoadNewArea(Settings.FIRST_LEVEL_SEED);

		Application.Quit();
	}

	private void OnDisable()
	{
		// It's important to unsubscribe from events so they don't keep getting called in other scenes.
		MapMagic.MapMagic.OnApplyCompleted -= OnApplyCompleted;
		MapMagic.MapMagic.OnGenerateFailed -= OnGenerateFailed;
	}
}
