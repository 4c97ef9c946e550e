/*
 * Flag places a course flag on the ground with props around it and keeps it turned toward the
 * camera. FlagGenerator is a MapMagic generator that picks flag positions for an area. Generate
 * seeds a random source and calls FlagScatter, which uses a fixed layout for certain level seeds
 * or a random ring around the centre. Generate then puts the points into a spatial hash as the
 * generator output and copies them into TerrainLoader.flagPositions. A static flag set by
 * FlagScatter makes later Generate calls skip the work while infinite generation is on.
 */
using System.Collections;
using System.Collections.Generic;
using MapMagic;
using UnityEngine;
using System;

public class Flag : MonoBehaviour
{

    /// <summary>
    /// Shared counter that hands out index values; each Awake takes the current value and then
    /// increments it, so flags get 0, 1, 2 in the order they wake.
    /// </summary>
    public static int flagIndex;
    public int index;

    public GameObject antennaPrefab;
    public GameObject ribbonPrefab;
    public GameObject areaProjectorPrefab;
    public GameObject domePrefab;

    public const int MAX_FLAG_NUMBER = 5;

    public Transform flagTransform;

    private Transform cameraTransform;
    public Quaternion lookRotation;

    public string flagLetter;
    public int flagLetterIndex;

    public bool visited;
    public bool isStartFlag;

    Quaternion originRotation;

    public Transform[] shadowTransform;
    Quaternion shadowTransformOrigin;

    bool initialized;



    private void Awake()
    {
        index = flagIndex++;
    }

    public void Init(bool isStartFlag, bool savedVisited, string flagLetter)
    {
        this.isStartFlag = isStartFlag;
        // visited is true if it was saved as visited or if this is the start flag.
        visited = savedVisited || isStartFlag ? true : false;
        // Reseeds Unity's global random generator with the area seed, which affects every later
        // UnityEngine.Random call.
        UnityEngine.Random.seed = Settings.GetLastLoadedAreaSeed();

        this.flagLetter = flagLetter;
        gameObject.name = "Flag " + this.flagLetter;

        // Every child of flagTransform is treated as a shadow; element 0 is read right after, so
        // at least one child is required.
        shadowTransform = new Transform[flagTransform.childCount];
        for (int i = 0; i < flagTransform.childCount; i++)
        {
            shadowTransform[i] = flagTransform.GetChild(i);
        }
        shadowTransformOrigin = shadowTransform[0].rotation;

        // The flag is snapped to the ground before CreateOtherObjects runs, because the props are
        // placed around this position.
        transform.position = World.instance.GetGroundAt(transform.position);

        CreateOtherObjects();
        initialized = true;
    }

    void CreateOtherObjects()
    {
        if (isStartFlag)
        {
            CreateOtherObject(antennaPrefab, 10, 0);
        }

        int numObjs = 6;
        float dist = 20;

        for (int i = 0; i < numObjs; i++)
        {
            // Six ribbons sit on a 20-unit circle, 60 degrees apart, with the whole ring shifted
            // by a constant; for i = 0 the angle is about -0.82 rad, which gives an offset of
            // about (-14.7, 0, 13.6).
            CreateOtherObject(ribbonPrefab, dist, (i - 0.7853982f) * (Mathf.PI * 2) / numObjs);
        }

        var projectorGo = CreateOtherObject(areaProjectorPrefab, 0, 0);
        // The projector is raised 5 units and pointed straight down; its orthographic size equals
        // the ribbon radius, so the square it projects spans the 40-unit ring.
        projectorGo.transform.position += Vector3.up * 5;
        projectorGo.transform.eulerAngles = new Vector3(90, 0, 0);
        projectorGo.GetComponent<Projector>().orthographicSize = dist;

        CreateOtherObject(domePrefab, 0, 0);
    }

    private GameObject CreateOtherObject(GameObject prefab, float dist, float a)
    {
        GameObject go = GameObject.Instantiate(prefab);
        Vector3 offset = new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * dist;
        go.transform.position = World.instance.GetGroundAt(transform.position + offset);
        // The Z rotation is the angle in degrees, so each ringed prop turns with its direction;
        // the -90 X tilt matches the tilt Flag applies in Update.
        go.transform.eulerAngles = new Vector3(-90, 0, a * Mathf.Rad2Deg);
        
        go.transform.parent = transform;
        return go;
    }


    void Update()
    {
        // look at camera
        if (initialized && Camera.main != null && Game.instance.state != Game.State.CAMERA_PAN)
        {
            // Skipped while the camera pans. The target is lowered or raised to the flag's own
            // height, so the flag turns only about the vertical axis.
            Vector3 lookTarget = Camera.main.transform.position;
            lookTarget.y = transform.position.y;
            lookRotation = Quaternion.LookRotation(lookTarget - transform.position);

            flagTransform.rotation = lookRotation * Quaternion.Euler(-90, 0, 0);

            foreach (Transform t in shadowTransform)
            {
                // The shadows are reset to a fixed world rotation every frame, so turning the
                // parent does not turn them.
                t.rotation = Quaternion.Euler(new Vector3(270, 0, 0));
            }
            
        }
    }

    public void SetIsDestinationFlag(bool b){
        return;
    }

}


[System.Serializable]
[GeneratorMenu(menu = "CS", name = "FlagGenerator", disengageable = true)]
public class FlagGenerator : Generator
{

    /// <summary>
    /// Set by FlagScatter. While infinite generation is on, Generate returns early once this is
    /// true, before it sets the output or saves positions.
    /// </summary>
    [NonSerialized] public static bool FlagsForThiAreaGenerated;

    [NonSerialized] SpatialHash spatialHash;

    public Transform prefab;

    public Input probability = new Input(InoutType.Map);
    public Output output = new Output(InoutType.Objects);

    public int seed = 12345;
    public float minCount = 3;
    public float maxCount = 5;
    public int safeBorders = 2;
    public float closestToCenter = 0.15f;
    public float furthestFromCenter = 0.75f;


    public override IEnumerable<Input> Inputs()
    {
        yield return probability;
    }

    public override IEnumerable<Output> Outputs()
    {
        yield return output;
    }

    public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, Func<float, bool> stop = null)
    {
        if (FlagsForThiAreaGenerated && MapMagic.MapMagic.instance.generateInfinite)
        {
            Debug.Log("Flags already created for this area.");
            return;
        }


        Matrix prob = (Matrix)probability.GetObject(results);

        if (!enabled || stop != null && stop(0)) return;


        // A fresh hash covering this rect replaces the previous one; SaveFlagPositions reads this
        // field, so it has to run after FlagScatter.
        spatialHash = new SpatialHash(new Vector2(rect.offset.x, rect.offset.z), rect.size.x, 16);

        // The random source mixes the global seed, this generator's seed and a per-rect seed, so
        // the same area gives the same layout.
        InstanceRandom rnd = new InstanceRandom(seed + this.seed + terrainSize.Seed(rect), 100);

        FlagScatter(terrainSize.dimensions, spatialHash, rnd, prob, stop);
        if (stop != null && stop(0)) return;

        output.SetObject(results, spatialHash);

        SaveFlagPositions();
    }

    public void FlagScatter(float terrainDimensions, SpatialHash spatialHash, InstanceRandom rnd, Matrix probMatrix, Func<float, bool> stop = null)
    {
        // Centre of the hash plus one unit on each axis; for example, size 512 at offset (0, 0)
        // gives (257, 257).
        Vector2 middle = new Vector2(spatialHash.size / 2, spatialHash.size / 2) + new Vector2(spatialHash.offset.x + 1, spatialHash.offset.y + 1);

        Vector2[] localFlagPositions;
        Vector2 cogPos = Vector2.zero;
        // The loaded level seed, not the generator seed, selects a fixed layout; only the final
        // branch uses rnd.
        int seed = TerrainLoader.seed;
        if (seed == Settings.FIRST_LEVEL_SEED){
            Debug.Log("Creating tutorial level FLAGS.");
            localFlagPositions = new Vector2[2];
            localFlagPositions[0] = new Vector2(0f, -spatialHash.size * 0.25f) + middle;
            localFlagPositions[1] = new Vector2(0f, spatialHash.size * 0.25f) + middle;
        } else if (seed == Settings.PATH_LEVEL_SEEDS[Settings.PATH_LEVEL_SEEDS.Length - 1]){
            Debug.Log("Creating last level FLAGS.");
            localFlagPositions = new Vector2[2];
            localFlagPositions[0] = middle;
            localFlagPositions[1] = new Vector2(0f, spatialHash.size * 0.42f) + middle;
        } else if (seed == Settings.PATH_LEVEL_SEEDS[6]){
            Debug.Log("Creating path level FLAGS.");
            localFlagPositions = new Vector2[4];
            localFlagPositions[0] = new Vector2(-spatialHash.size * 0.14f, 0f) + middle;
            localFlagPositions[1] = new Vector2(0f, spatialHash.size * 0.02f) + middle;
            localFlagPositions[2] = new Vector2(spatialHash.size * 0.2f, spatialHash.size * 0.15f) + middle;
            localFlagPositions[3] = new Vector2(spatialHash.size * 0.3f, spatialHash.size * 0.3f) + middle;
        } else if (seed == Settings.PATH_LEVEL_SEEDS[2]){
            localFlagPositions = new Vector2[3];
            localFlagPositions[0] = new Vector2(-spatialHash.size * 0.2f, -spatialHash.size * 0.02f) + middle;
            localFlagPositions[1] = new Vector2(0f, 0f) + middle;
            localFlagPositions[2] = new Vector2(spatialHash.size * 0.1f, spatialHash.size * 0.15f) + middle;

        }else {
            // create flags in a random config
            int nrOfFlags = Mathf.FloorToInt(rnd.Random(minCount + 0.5f, maxCount + 1));
            // With the defaults, the count is drawn between 3.5 and 6, so flooring gives 3, 4 or
            // 5. An outlineMod below 1 squeezes the flags into part of a circle; at 0.5 they span
            // half of it.
            float outlineMod = rnd.Random(0.5f, 1f);
            if( seed == Settings.PATH_LEVEL_SEEDS[1]){
                // These overrides are written to the fields, so they stay on this generator for
                // later calls.
                closestToCenter = 0.16f;
                furthestFromCenter = 0.22f;
                nrOfFlags = 3;
            } else if (seed == Settings.PATH_LEVEL_SEEDS[3]){
                closestToCenter = 0.3f;
                furthestFromCenter = 0.4f;
                nrOfFlags = 4;
            } else if (seed == Settings.PATH_LEVEL_SEEDS[4]){
                closestToCenter = 0.3f;
                furthestFromCenter = 0.45f;
            }


            localFlagPositions = new Vector2[nrOfFlags];
            float rotation = rnd.Random() * Mathf.PI * 2;
            for (int i = 0; i < nrOfFlags; i++)
            {
                if (stop != null && stop(0)) return;
                float a = rotation + i * outlineMod * (Mathf.PI * 2) / nrOfFlags;
                // The radius is half the size less 2.01, scaled by a draw between closest and
                // furthest; with size 512 and the defaults, that is about 38 to 190 units.
                Vector2 offset = new Vector2(Mathf.Sin(a), Mathf.Cos(a)) * (spatialHash.size * 0.5f - 2.01f) * rnd.Random(closestToCenter, furthestFromCenter);
                cogPos += offset;
                localFlagPositions[i] = middle + offset;
            }
            // cogPos is the mean offset, taken before one point is moved to the middle below; the
            // fixed layouts leave it at zero.
            cogPos = cogPos / nrOfFlags;



            // set one position in middle
            int middleIndex = UnityEngine.Mathf.FloorToInt(rnd.Random(0, nrOfFlags));
            localFlagPositions[middleIndex] = middle;
        }

        for (int i = 0; i < localFlagPositions.Length; i++)
        {
            // Subtracting cogPos moves the random ring's average point onto the middle.
            spatialHash.Add(localFlagPositions[i] - cogPos, 0, 0, 1f);
        }

        FlagsForThiAreaGenerated = true;
    }

    void SaveFlagPositions()
    {
        List<Vector3> positions = new List<Vector3>();
        foreach (SpatialObject so in spatialHash.AllObjs())
        {
            // Hash points are 2D; their Y becomes world Z, and the height is left at 0.
            positions.Add(new Vector3(so.pos.x, 0, so.pos.y));
        }

        TerrainLoader.flagPositions = positions.ToArray();
    }


    public override void OnGUI(GeneratorsAsset gens)
    {
        layout.Par(20);
        probability.DrawIcon(layout, "Probability");
        output.DrawIcon(layout, "Output");

        layout.Par(5);
        layout.Field(ref seed, "Seed");
        layout.Field(ref minCount, "Min Count");
        layout.Field(ref maxCount, "Max Count");
        layout.Field(ref closestToCenter, "Closest");
        layout.Field(ref furthestFromCenter, "Furthest");

        layout.Field(ref safeBorders, "Safe Borders", new Rect(), 0, 200000000, true);

    }
}
