/*
 * Builds the Main scene's objects and wires their inspector fields in code. BuildMainScene makes
 * the Game and Services objects, then calls the board, canvas, moon, sound, sky and camera
 * builders. The Controls it adds goes to BuildCanvas for the GO button. BuildMoon reads the moon
 * panel that BuildMenuPanels stored on the canvas's Menu, so it must run after BuildCanvas.
 * Panels, dialog, toggles and settings buttons come from Player's Node, Ui, Label, Picture and
 * NewButton helpers, with each button callback bound once its target component exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Main scene: the game, the board, the camera, the UI with its menu, settings and dialog, the
/// moon picker, the sound, the sky, and the service stand-ins.
/// </summary>
public static partial class Player
{
    static void BuildMainScene()
    {
        GameObject game = Node("Game", null);
        game.AddComponent<Game>();
        // Kept so BuildCanvas can bind the GO button to its TogglePause.
        Controls controls = game.AddComponent<Controls>();
        game.AddComponent<SwipeRecognition>();
        game.AddComponent<TimeWarp>();
        game.AddComponent<EffectsManager>();
        game.AddComponent<Tutorial>();
        game.AddComponent<Rater>();
        // The obstacle manager takes the rock prefab, so Prefabs.Build must have run before this
        // scene is built.
        game.AddComponent<ObstacleManager>().rockPrefab = Prefabs.rock;

        GameObject services = Node("Services", null);
        services.AddComponent<InAppPurchases>();
        services.AddComponent<AnalyticsManager>();
        services.AddComponent<Online>();

        BuildBoard();
        // The order of these two calls matters: BuildMoon finds the moon panel through the Menu on
        // this canvas, and before BuildCanvas there is no such Menu.
        Canvas canvas = BuildCanvas(controls);
        BuildMoon(canvas);
        BuildSound();
        BuildSky();
        BuildCamera();
    }

    static void BuildBoard()
    {
        // The board hangs under Steering, so moving the Steering object carries the board, its
        // mesh and its shadow.
        GameObject steering = Node("Steering", null);
        steering.AddComponent<Steering>();
        GameObject board = Node("Board", steering.transform);
        board.layer = World.BOARD_LAYER;
        // Unity sends trigger messages only when one side has a Rigidbody. Kinematic keeps physics
        // from moving the board itself.
        board.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider body = board.AddComponent<BoxCollider>();
        body.isTrigger = true;
        // A thin box: 0.6 wide, 0.3 high and 1.6 long on z.
        body.size = new Vector3(0.6f, 0.3f, 1.6f);
        board.AddComponent<Board>();

        GameObject mesh = Node("Board Mesh", board.transform);
        mesh.layer = World.BOARD_LAYER;
        // Three material slots, one per name, in this order.
        Mesh(mesh, "Board Base", "Board Solar", "Board Trim");
        mesh.AddComponent<Tricks>();
        mesh.AddComponent<BoardTransparency>().defaultColor = Color.white;

        // Placed 2 units above the board and parented to it, so it follows the board.
        GameObject shadow = Node("Blob Shadow", board.transform, Vector3.up * 2f);
        shadow.AddComponent<Projector>().aspectRatio = 0.4f;
        shadow.AddComponent<BlobShadow>();
    }

    static void BuildCamera()
    {
        GameObject cameraObject = Node("Main Camera", null, new Vector3(0f, 1.3f, -3.6f));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().farClipPlane = 2000f;
        cameraObject.AddComponent<FlareLayer>();
        cameraObject.AddComponent<SuperFX>().superFXMat = NewMaterial("Super FX");
        cameraObject.AddComponent<CameraController>().skyBoxMaterials = new[] { NewMaterial("Sky") };
        // The skybox mesh is a child of the camera, so it moves with it.
        Mesh(Node("Skybox", cameraObject.transform), "Skybox").gameObject.AddComponent<Skybox>();
    }

    static Canvas BuildCanvas(Controls controls)
    {
        Canvas canvas = NewCanvas("Canvas");
        Transform root = canvas.transform;
        // Menu and Directions sit on the canvas object itself. This is where BuildMoon later finds
        // Menu with GetComponent.
        Menu menu = canvas.gameObject.AddComponent<Menu>();
        Directions directions = canvas.gameObject.AddComponent<Directions>();
        directions.directionPrefab = Prefabs.direction;

        // The riding HUD, hidden during pans; the flag letters (revealed during the arrival pan)
        // and the hints that fade in and out sit beside it.
        RectTransform baseUI = Ui("Base UI", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT);
        menu.baseUIObject = baseUI.gameObject;
        FlagLetterUI letters = Ui("Flag Letters", root, 0, 300).gameObject.AddComponent<FlagLetterUI>();
        letters.flagLetterPrefab = Prefabs.flagLetter;

        DistanceText distance = Ui("Distance", root, 0, 120).gameObject.AddComponent<DistanceText>();
        distance.distanceText = Label("Distance Label", distance.transform, "DISTANCE", -100, 20);
        distance.distanceNumberText = Label("Distance Number", distance.transform, "", -100, -20);
        distance.distanceRecordText = Label("Record Label", distance.transform, "RECORD", 100, 20);
        distance.distanceRecordNumberText = Label("Record Number", distance.transform, "", 100, -20);
        distance.dividerImage = Picture("Divider", distance.transform, 0, 0, 2, 60);
        // Clears every Graphic under the distance block, inactive ones included, so its labels and
        // divider start invisible.
        Transparent(distance.gameObject);

        ObstacleHUD hud = Ui("Obstacle HUD", baseUI).gameObject.AddComponent<ObstacleHUD>();
        // The crosses are blank 4x4 sprites from Placeholder.
        hud.blackCross = Placeholder("black-cross");
        hud.blueCross = Placeholder("blue-cross");
        hud.obstacleCrossPrefab = Prefabs.obstacleCross;

        DragAnimation drag = Ui("Drag Animation", root, 0, -150).gameObject.AddComponent<DragAnimation>();
        drag.circleRectTransform = Picture("Drag Circle", drag.transform, 0, 0, 60, 60).rectTransform;
        drag.circleRectDottedTransform = Picture("Drag Circle Dotted", drag.transform, 0, 0, 60, 60).rectTransform;
        drag.text = Label("Drag Hint", drag.transform, "", 0, 60);
        drag.simpleText = Label("Drag Hint Simple", drag.transform, "DRAG TO STEER", 0, 100);
        Transparent(drag.gameObject);

        DragTutorialOverlay overlay = Ui("Touch Feedback", root).gameObject.AddComponent<DragTutorialOverlay>();
        overlay.dragCircle = Picture("Touch Circle", overlay.transform, 0, 0, 60, 60);
        // The dotted circle is a child of the touch circle, so it moves with it. Both start
        // disabled.
        overlay.dragCircleDotted = Picture("Touch Circle Dotted", overlay.dragCircle.transform, 0, 0, 60, 60);
        overlay.dragCircle.enabled = overlay.dragCircleDotted.enabled = false;

        // Both sit under Base UI, so they hide along with the riding HUD.
        Label("Time Adder", baseUI, "", 0, 200).gameObject.AddComponent<TimeAdderUI>();
        Ui("Angle Indicator", baseUI, 360, 0, 4, 40).gameObject.AddComponent<AngleIndicator>();

        // The energy timer and the GO/STOP button, which follow the panels down but not up.
        RectTransform timer = Ui("Timer", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT);
        // Menu keeps the timer panel both as the object it shows and hides and as the rect it
        // moves.
        menu.timeObject = timer.gameObject;
        menu.timerParentRectTransform = timer;
        Energy energy = Ui("Energy", timer, 0, 320).gameObject.AddComponent<Energy>();
        energy.energyText = Label("Energy Text", energy.transform, "");
        energy.gameObject.AddComponent<EnergyAdder>().addTextPrefab = Prefabs.airTime;
        // GetComponentInChildren finds the label child that NewButton made, because the button's
        // own object holds an Image, not a Text. Clicks go to Controls.TogglePause.
        menu.pausedButtonText = NewButton("GO Button", timer, "GO", 0, -300, controls.TogglePause).GetComponentInChildren<Text>();

        // A zero-size rect tagged ScreenRect; SafeAreaScaler goes on the canvas itself.
        RectTransform safeArea = Ui("Safe Area", root, 0, 0, 0, 0);
        safeArea.gameObject.tag = "ScreenRect";
        canvas.gameObject.AddComponent<SafeAreaScaler>();

        // Built after the HUD under the same root, so the panels and the dialog come later in the
        // child order and draw on top of it.
        BuildMenuPanels(menu, root);
        BuildDialog(root);
        return canvas;
    }

    /// <summary>
    /// Three panels a screen apart: the play bar with the menu button (and, a screen above it, the
    /// menu's buttons), the moon readout above it, and the settings above that.
    /// </summary>
    static void BuildMenuPanels(Menu menu, Transform root)
    {
        // All three panels are built at the same centre position and at the full reference size.
        // Menu receives each one's rect.
        RectTransform playBar = Ui("Play Bar", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT);
        menu.menuParentRectTransform = playBar;
        menu.menuButton = NewButton("Menu Button", playBar, "MENU", 250, -300, menu.ToggleMenu);
        // The menu's buttons ride a screen above the bar, so they come in as it slides down.
        float menuRow = Menu.REFERENCE_HEIGHT - 300;
        // menuRow is the MENU button's -300 plus one reference height, so this row sits exactly
        // one screen above it. For example, with a height of 1000 the row would be at 700.
        menu.menuCloseButton = NewButton("Menu Close Button", playBar, "CLOSE", 0, menuRow, menu.ToggleMenu);
        menu.menuCloseButtonDownArrow = Picture("Down Arrow", menu.menuCloseButton.transform, 0, -20, 20, 10);
        menu.resetButton = NewButton("Reset Button", playBar, "LAST FLAG", -250, menuRow, menu.ShowResetFlagDialog);
        // TRAVEL HERE sits 60 above that row. Menu keeps its GameObject, not the Button.
        menu.levelSetButtonObject = NewButton("Travel Button", playBar, "TRAVEL HERE", 0, menuRow + 60, menu.PickAreaShowDialog).gameObject;
        // ToggleSettings is also bound to BACK on the settings panel, so one method both opens and
        // closes it.
        NewButton("Settings Button", playBar, "SETTINGS", 250, menuRow, menu.ToggleSettings);

        RectTransform moonPanel = Ui("Moon Panel", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT);
        menu.menuParentMoonRectTransform = moonPanel;

        RectTransform settings = Ui("Settings Panel", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT);
        menu.settingsParentRectTransform = settings;
        NewButton("Settings Close Button", settings, "BACK", 0, -300, menu.ToggleSettings);
        // The GridLayoutGroup lays out the grid's children, which are the four setting labels in
        // Graphics, Music, Sound Effects, Invert order.
        RectTransform grid = Ui("Settings Grid", settings, 0, 60, 700, 300);
        grid.gameObject.AddComponent<GridLayoutGroup>();
        grid.gameObject.AddComponent<SettingsGrid>();
        Toggle("Graphics", grid, UIToggle.ToggleType.GRAPHICS, -240);
        Toggle("Music", grid, UIToggle.ToggleType.MUSIC, -80);
        Toggle("Sound Effects", grid, UIToggle.ToggleType.SFX, 80);
        Toggle("Invert", grid, UIToggle.ToggleType.INVERT, 240);

        // All three settings buttons share one row at y -120, spaced 250 apart.
        SettingsButton(settings, "Erase Button", "ERASE PROGRESS", global::SettingsButton.ButtonType.RESET, -250);
        SettingsButton(settings, "Rate Button", "RATE", global::SettingsButton.ButtonType.RATE_GAME, 0);
        // The helper returns the GameObject so that the purchase button's label Text can take
        // iOSAndroidString. Its text starts empty.
        SettingsButton(settings, "Purchase Button", "", global::SettingsButton.ButtonType.PURCHASE, 250)
            .GetComponentInChildren<Text>().gameObject.AddComponent<iOSAndroidString>();
        // Made with no callback, because AboutButton only exists after the button is made. Its
        // Press is bound on the next line.
        AboutButton about = NewButton("About Button", settings, "ABOUT", -250, -240, null).gameObject.AddComponent<AboutButton>();
        about.GetComponent<Button>().onClick.AddListener(about.Press);

        // The bubble is this image. Its text child and ExplainBubble are added before the info
        // button, so ShowBubble can be bound directly.
        Image bubbleImage = Picture("Explain Bubble", settings, 0, -180, 400, 120);
        Label("Explain Text", bubbleImage.transform, "Completing an area on the path brings the next areas of the moon within reach.");
        ExplainBubble bubble = bubbleImage.gameObject.AddComponent<ExplainBubble>();
        NewButton("Info Button", settings, "?", 250, -240, bubble.ShowBubble);
    }

    /// <summary>
    /// Graphics that fade in when they have something to show start clear.
    /// </summary>
    static void Transparent(GameObject parent)
    {
        // The true argument includes inactive children.
        foreach (Graphic graphic in parent.GetComponentsInChildren<Graphic>(true)) graphic.color = Color.clear;
    }

    static void Toggle(string name, Transform grid, UIToggle.ToggleType type, float x)
    {
        // The label text is the name in capitals, so "Sound Effects" becomes SOUND EFFECTS. The
        // 150x40 label is the parent of the rest of the toggle.
        Text label = Label(name + " Setting", grid, name.ToUpperInvariant(), x, 0, 150, 40);
        Image hitbox = Picture(name + " Toggle", label.transform, 0, -50, 80, 40);
        UIToggle toggle = hitbox.gameObject.AddComponent<UIToggle>();
        toggle.toggleType = type;
        // The 36x36 knob starts 20 left of the centre of the 80x40 hitbox, which sits 50 below the
        // label.
        toggle.toggleImage = Picture(name + " Knob", hitbox.transform, -20, 0, 36, 36);
        // Clicks reach UIToggle.Toggle through a Button on the hitbox.
        hitbox.gameObject.AddComponent<Button>().onClick.AddListener(toggle.Toggle);
    }

    static GameObject SettingsButton(Transform parent, string name, string label, SettingsButton.ButtonType type, float x)
    {
        // No callback is passed to NewButton, because the handler is created after the button. y
        // -120 puts every settings button on one row.
        Button button = NewButton(name, parent, label, x, -120, null);
        SettingsButton handler = button.gameObject.AddComponent<SettingsButton>();
        handler.buttonType = type;
        button.onClick.AddListener(handler.ButtonHandler);
        return button.gameObject;
    }

    static void BuildDialog(Transform root)
    {
        // The dialog root spans the reference screen. Its 4000x4000 background reaches beyond it,
        // behind the 500x300 box.
        Dialog dialog = Ui("Dialog", root, 0, 0, Menu.REFERENCE_WIDTH, Menu.REFERENCE_HEIGHT).gameObject.AddComponent<Dialog>();
        dialog.backgroundImage = Picture("Dialog Background", dialog.transform, 0, 0, 4000, 4000);
        RectTransform box = Ui("Dialog Box", dialog.transform, 0, 0, 500, 300);
        dialog.dialogParent = box;
        dialog.dialogText = Label("Dialog Text", box, "", 0, 60, 460, 160);
        // Three buttons 170 apart along the lower part of the box, each wired to its own HitButton
        // method. Their labels start empty.
        dialog.button1 = NewButton("Dialog Button 1", box, "", -170, -110, dialog.HitButton1);
        dialog.button2 = NewButton("Dialog Button 2", box, "", 0, -110, dialog.HitButton2);
        dialog.button3 = NewButton("Dialog Button 3", box, "", 170, -110, dialog.HitButton3);
        // The video area sits above the text. RawImage, VideoPlayer and LayoutElement share the
        // object with UIVideo.
        RectTransform video = Ui("Dialog Video", box, 0, 160, 100, 56);
        video.gameObject.AddComponent<RawImage>();
        video.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        video.gameObject.AddComponent<LayoutElement>();
        dialog.uiVideo = video.gameObject.AddComponent<UIVideo>();
    }

    static void BuildMoon(Canvas canvas)
    {
        // Needs the moon panel that BuildMenuPanels stored on Menu. If it were still null, the
        // labels below would be made as scene roots outside the canvas.
        Transform moonPanel = canvas.GetComponent<Menu>().menuParentMoonRectTransform;
        GameObject moon = Node("Moon", null, new Vector3(0f, -1000f, 0f));
        moon.layer = World.MOON_UI_LAYER;
        Mesh(moon, "Moon");
        MoonUI moonUI = moon.AddComponent<MoonUI>();
        // MoonUI takes the shared material that Mesh created, the same object the renderer draws
        // with.
        moonUI.moonMaterial = moon.GetComponent<Renderer>().sharedMaterial;
        moonUI.seedText = Label("Moon Coordinates", moonPanel, "", 0, 200);
        moonUI.lastCompleteText = Label("Last Completed", moonPanel, "", 0, 160);
        moonUI.terrainTypeImage = Picture("Moon Terrain Type", moonPanel, 0, 100, 64, 64);

        GameObject markersObject = Node("Moon Markers", moon.transform);
        Node("Path Line", markersObject.transform).AddComponent<LineRenderer>();
        MoonMarkers markers = markersObject.AddComponent<MoonMarkers>();
        markers.pathMarkerMaterial = NewMaterial("Path Marker");
        markers.completedMarkerMaterial = NewMaterial("Completed Marker");
        markers.markerPrefab = Prefabs.moonMarker;
        GameObject current = Node("Current Area Marker", markersObject.transform);
        current.layer = World.MOON_UI_LAYER;
        Mesh(current, "Current Marker");
        current.AddComponent<CurrentAreaMarker>();
        // The current-area marker is both a child of the markers object and referenced by
        // MoonMarkers.
        markers.markerCurrentArea = current;
    }

    static void BuildSound()
    {
        GameObject soundObject = Node("Sound", null);
        // Two unnamed sources on the Sound object itself, added before SoundManager.
        soundObject.AddComponent<AudioSource>();
        soundObject.AddComponent<AudioSource>();
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        sound.sfxClipNames = sfxClipNames;
        sound.musicClipNames = musicClipNames;
        // Index 0 is the ground noise and gets the low-pass filter; index 1 is the air noise and
        // gets the high-pass filter. Each filter goes on that source's own child object.
        sound.constantNoiseSource = new[] { Source("Ground Noise", soundObject, 2f, true), Source("Air Noise", soundObject, 2f, true) };
        sound.constantNoiseFilter = sound.constantNoiseSource[0].gameObject.AddComponent<AudioLowPassFilter>();
        sound.constantNoiseHighFilter = sound.constantNoiseSource[1].gameObject.AddComponent<AudioHighPassFilter>();
        // Ten seconds and not looping, so Source does not start it.
        sound.tickSource = Source("Energy Tick", soundObject, 10f, false);
        // At the level its fade in goes to.
        sound.tickSource.volume = 0.5f;
        sound.flyHumSource = Source("Fly Hum", soundObject, 2f, true);
    }

    static AudioSource Source(string name, GameObject parent, float seconds, bool loop)
    {
        AudioSource source = Add<AudioSource>(name, parent.transform);
        // A silent mono clip at 44100 Hz. For example, 2 seconds gives 88200 samples, and the cast
        // drops any fraction.
        source.clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        source.loop = loop;
        // Every source starts silent, whether or not it is playing.
        source.volume = 0f;
        // The looping ride sounds play on awake; the game only sets their volume, pitch and filters.
        if (loop) source.Play();
        return source;
    }

    static void BuildSky()
    {
        GameObject sky = Node("Sky", null);
        GameObject earth = Node("Earth", null, new Vector3(400f, 0f, 1500f));
        earth.tag = "Earth";
        earth.layer = World.SKY_LAYER;
        Mesh(earth, "Earth");
        // Sky and Earth are separate roots. SkyHandler reaches Earth only through earthTransform.
        sky.AddComponent<SkyHandler>().earthTransform = earth.transform;
        Add<TimeAdder3D>("Time Adder 3D", null, new Vector3(9999f, 9999f, 9999f));
        Mesh(Node("Distant Ridge", null, new Vector3(0f, 40f, 1200f)), "Distant Ridge").gameObject.AddComponent<FixedObject>();
    }
}
