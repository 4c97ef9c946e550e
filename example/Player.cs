/*
 * Sets up the project before any scene loads and supplies the helpers every scene builder uses.
 * Register names the layers, registers placeholder art, builds the prefabs and only then registers
 * each scene builder by index and name, so the prefabs exist before any builder reads them. Node,
 * Add, Ui, Label, Picture, NewButton, Mesh and NewMaterial create objects, components and
 * materials. NewCanvas and FitCanvases give canvases a scale factor of screen height over the
 * reference height.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The Unity player's part: the project's settings (layers), the scenes by build index and name with
/// their objects and inspector fields, the prefabs, and blank placeholders for the art the project
/// lacks. Register, then load scene 0.
/// </summary>
public static partial class Player
{
    public const int LOGO_SCENE = 0;
    public const int FIRST_TERRAIN_TYPE = Settings.FIXED_LEVEL;
    /// <summary>
    /// Terrain scenes run from FIRST_TERRAIN_TYPE up to this type, inclusive.
    /// </summary>
    public const int LAST_TERRAIN_TYPE = 11;

    /// <summary>
    /// The canvas layout's reference height, as Menu lays its panels out.
    /// </summary>
    const float CANVAS_HEIGHT = Menu.REFERENCE_HEIGHT;

    static readonly string[] sfxClipNames = { "swoosh", "game-over", "click", "land", "gate", "start", "rebound", "arrive" };
    /// <summary>
    /// Twelve names, moon-0 to moon-11. Both arrays are also handed to SoundManager.
    /// </summary>
    static readonly string[] musicClipNames = { "moon-0", "moon-1", "moon-2", "moon-3", "moon-4", "moon-5", "moon-6", "moon-7", "moon-8", "moon-9", "moon-10", "moon-11" };

    public static void Register()
    {
        SetLayers();
        RegisterArt();
        Prefabs.Build();
        Engine.RegisterScene(LOGO_SCENE, "Logo", BuildLogoScene);
        for (int type = FIRST_TERRAIN_TYPE; type <= LAST_TERRAIN_TYPE; type++)
        {
            // Each pass needs its own copy, because a for loop's variable is shared by all lambdas
            // made in it. Without the copy, every builder would see the value left after the loop.
            int area = type;
            // Type t gets build index t + 4. With LAST_TERRAIN_TYPE at 11, the last terrain scene
            // is 15, terrainDefaults is 16 and Main is 17.
            Engine.RegisterScene(area + 4, "Terrain " + area, () => BuildTerrainScene(area));
        }
        Engine.RegisterScene(LAST_TERRAIN_TYPE + 5, "terrainDefaults", BuildTerrainDefaultsScene);
        Engine.RegisterScene(LAST_TERRAIN_TYPE + 6, "Main", BuildMainScene);
    }

    static void SetLayers()
    {
        LayerMask.names[World.TERRAIN_LAYER] = "Terrain";
        LayerMask.names[World.BOARD_LAYER] = "Board";
        LayerMask.names[World.FLAG_LAYER] = "Flag";
        LayerMask.names[World.ROCK_LAYER] = "Rock";
        LayerMask.names[World.MOON_UI_LAYER] = "MoonUI";
        LayerMask.names[World.OBSTACLE_LAYER] = "Obstacle";
        LayerMask.names[World.GATE_LAYER] = "Gate";
        LayerMask.names[World.SKY_LAYER] = "Sky";
        LayerMask.names[World.JUMP_LAYER] = "Jump";
    }

    /// <summary>
    /// Blank placeholders for the art the project lacks: terrain type icons, sound effects, music and
    /// the tutorial videos.
    /// </summary>
    static void RegisterArt()
    {
        // The loop includes LAST_TERRAIN_TYPE + 1, giving 13 icons, type_00 to type_12. D2 pads
        // the number to two digits.
        for (int i = 0; i <= LAST_TERRAIN_TYPE + 1; i++)
        {
            Engine.RegisterResource("Types/type_" + i.ToString("D2"), Placeholder("type_" + i.ToString("D2")));
        }
        foreach (string clip in sfxClipNames) Engine.RegisterResource("SFX/" + clip, AudioClip.Create(clip, 44100, 1, 44100, false));
        // Sound effects are 1 second mono and music is 120 seconds stereo, all silent at 44100 Hz.
        foreach (string clip in musicClipNames) Engine.RegisterResource("Music/" + clip, AudioClip.Create(clip, 44100 * 120, 2, 44100, false));
        Engine.RegisterResource("Videos/tutorial-steer", new VideoClip("tutorial-steer", 640, 360, 4));
        Engine.RegisterResource("Videos/tutorial-jump", new VideoClip("tutorial-jump", 640, 360, 4));
    }

    static Sprite Placeholder(string name)
    {
        // A 4x4 texture, using the whole rect, with its pivot at the centre.
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// The screen changed size: every root canvas keeps the reference height in canvas units.
    /// </summary>
    public static void FitCanvases()
    {
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            // Only root canvases are set; nested canvases take their scale from the root. A screen
            // twice the reference height gives a factor of 2.
            if (canvas.isRootCanvas) canvas.scaleFactor = Screen.height / CANVAS_HEIGHT;
        }
    }

    // ---- Building blocks ----

    static GameObject Node(string name, Transform parent, Vector3 localPosition = default(Vector3))
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps local values. The position is set after parenting, so it is
        // relative to the parent, or to the world when the parent is null.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static T Add<T>(string name, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component
    {
        return Node(name, parent, localPosition).AddComponent<T>();
    }

    static Material NewMaterial(string name)
    {
        return new Material(new Shader(name)) { name = name };
    }

    static MeshRenderer Mesh(GameObject go, params string[] materials)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        // There is always at least one slot. With no names, one material is named after the
        // GameObject; with three names, three slots are filled in order.
        Material[] shared = new Material[Math.Max(1, materials.Length)];
        for (int i = 0; i < materials.Length; i++) shared[i] = NewMaterial(materials[i]);
        if (materials.Length == 0) shared[0] = NewMaterial(go.name);
        renderer.sharedMaterials = shared;
        return renderer;
    }

    static Canvas NewCanvas(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        Canvas canvas = go.AddComponent<Canvas>();
        // Same rule as FitCanvases, so a new canvas matches the screen before any resize.
        canvas.scaleFactor = Screen.height / CANVAS_HEIGHT;
        return canvas;
    }

    static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 40)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        // A fresh RectTransform has centred anchors, so x and y are offsets from the parent's
        // centre and the size is width by height.
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float width = 300, float height = 40)
    {
        Text label = Ui(name, parent, x, y, width, height).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        return Ui(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
    }

    /// <summary>
    /// A button with an image and a text child, calling onClick when pressed (as set in the inspector).
    /// </summary>
    static Button NewButton(string name, Transform parent, string label, float x, float y, UnityAction onClick)
    {
        // The image is the button's target graphic, with a label child of the same 160x50 size. A
        // null onClick adds no listener, for callers that bind a handler made afterwards.
        Image image = Picture(name, parent, x, y, 160, 50);
        Button button = image.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        Label(name + " Label", image.transform, label, 0, 0, 160, 50);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }
}
