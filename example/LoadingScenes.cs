using MapMagic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes before the game: the logo, one terrain scene for each terrain type (its generator
/// graph, the loader, the loading camera and the generating message) and the loading screen's
/// defaults.
/// </summary>
public static partial class Player
{
    static void BuildLogoScene()
    {
        GameObject camera = Node("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        Canvas canvas = NewCanvas("Logo Canvas");
        Loader loader = Add<Loader>("Loader", null);
        loader.astronautImage = Picture("Astronaut", canvas.transform, 0, 60, 200, 200);
        loader.aGameByText = Label("A Game By", canvas.transform, "A GAME BY A SMALL STUDIO", 0, -100);
        loader.overlayImage = Picture("Overlay", canvas.transform, 0, 0, 4000, 4000);
        loader.overlayImage.color = Color.black;
    }

    static void BuildTerrainScene(int type)
    {
        // The generator and the loader share the object that outlives the scene, with the terrain
        // made under it.
        GameObject mapMagicObject = Node("MapMagic", null);
        mapMagicObject.layer = World.TERRAIN_LAYER;
        global::MapMagic.MapMagic mapMagic = mapMagicObject.AddComponent<global::MapMagic.MapMagic>();
        mapMagic.gens = Graph(type);
        mapMagic.customTerrainMaterial = NewMaterial("Moon Terrain");
        TerrainLoader terrainLoader = mapMagicObject.AddComponent<TerrainLoader>();
        terrainLoader.depthFogAmount = 0.5f + type * 0.05f;

        if (type == FIRST_TERRAIN_TYPE) BuildFirstAreaIntro(mapMagicObject.transform);

        GameObject camera = Node("Loading Camera", null, new Vector3(256f, 300f, -200f));
        camera.AddComponent<Camera>();
        camera.AddComponent<LoadingCamera>();
        camera.AddComponent<AspectRatioEnforcer>();

        // Each terrain load brings its own "terrain is generating" message.
        Canvas canvas = NewCanvas("Generating Canvas");
        GameObject message = Ui("Generating Terrain Message", canvas.transform).gameObject;
        message.AddComponent<GeneratingTerrainMessage>();
        Label("Generating Text", message.transform, "", 0, -120).gameObject.AddComponent<GenerateUI>();
    }

    /// <summary>
    /// A terrain type's graph, from the project's generators: rolling waves for the ground, the
    /// flags on it, a grid of gates and lines of rock clusters.
    /// </summary>
    static GeneratorsAsset Graph(int type)
    {
        int variant = type + 1;
        RegularWavesGenerator waves = new RegularWavesGenerator { seed = 100 + variant, size = 30 + variant * 3, high = 0.7f + (variant % 4) * 0.1f };
        HeightOutput height = new HeightOutput();
        height.input.Link(waves.output);

        FlagGenerator flags = new FlagGenerator();
        flags.probability.Link(waves.output);

        GridGenerator gates = new GridGenerator { number = 5 + variant % 3, safeBorders = 10 };
        gates.probability.Link(waves.output);
        ObjectOutput gateOutput = new ObjectOutput { prefab = Prefabs.gate.transform };
        gateOutput.input.Link(gates.output);

        LineGenerator lines = new LineGenerator { number = 4 + variant % 5, density = 0.15f, wavyness = 0.5f, safeBorders = 10 };
        PropagateGenerator clusters = new PropagateGenerator { num = 2, distance = 3f };
        clusters.input.Link(lines.output);
        ObjectOutput rockOutput = new ObjectOutput { prefab = Prefabs.rock.transform };
        rockOutput.input.Link(clusters.output);

        GeneratorsAsset graph = new GeneratorsAsset();
        if (variant % 3 == 2)
        {
            // Some types shift the waves by a cell pattern.
            VoronoiGenerator1 cells = new VoronoiGenerator1 { seed = 7 * variant };
            waves.input.Link(cells.output);
            graph.list.Add(cells);
        }
        graph.list.AddRange(new Generator[] { waves, height, flags, gates, gateOutput, lines, clusters, rockOutput });
        return graph;
    }

    /// <summary>
    /// The first area's extras, kept with its terrain: the intro's keyframes and moon, and the
    /// tutorial triggers on the way between its two flags.
    /// </summary>
    static void BuildFirstAreaIntro(Transform parent)
    {
        Vector3[] keyframes = { new Vector3(258f, 600f, 900f), new Vector3(258f, 160f, 600f), new Vector3(258f, 90f, 430f) };
        for (int i = 0; i < keyframes.Length; i++)
        {
            KeyframeCamera keyframe = Add<KeyframeCamera>("Intro Keyframe " + i, parent, keyframes[i]);
            keyframe.index = i;
            keyframe.speedMuliplierToNext = 0.5f;
            keyframe.waitAtStart = i == 0 ? 1f : 0f;
            keyframe.transform.rotation = Quaternion.LookRotation(new Vector3(258f, 60f, 386f) - keyframes[i]);
        }
        GameObject moon = Node("Intro Moon", parent, new Vector3(258f, 700f, 2000f));
        Mesh(moon, "Intro Moon");
        moon.AddComponent<MoonIntro>().fadeSky = NewMaterial("Fade Sky");

        Trigger("Jump Tutorial Trigger", parent, DefaultTrigger.TriggerType.TUTORIAL_JUMP, 320f);
        Trigger("Analytics Trigger", parent, DefaultTrigger.TriggerType.ANALYTICS, 200f);
    }

    static void Trigger(string name, Transform parent, DefaultTrigger.TriggerType type, float z)
    {
        GameObject go = Node(name, parent, new Vector3(258f, 60f, z));
        go.layer = World.JUMP_LAYER;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(120f, 200f, 4f);
        go.AddComponent<DefaultTrigger>().triggerType = type;
    }

    static void BuildTerrainDefaultsScene()
    {
        Canvas canvas = NewCanvas("Loading Canvas");
        LoadingCanvas loading = canvas.gameObject.AddComponent<LoadingCanvas>();
        loading.seedText = Label("Coordinates", canvas.transform, "", 0, 80);
        loading.typeImage = Picture("Terrain Type", canvas.transform, 0, 0, 64, 64);
        loading.progressBar = Picture("Progress Bar", canvas.transform, 0, -80, 300, 10);
    }
}
