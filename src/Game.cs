using UnityEngine;

/// <summary>
/// The game's state and the events the other scripts follow. Pans that hold the camera (the intro,
/// arriving, completing the area) hold CAMERA_PAN and hand back to the flag, or to the menu once the
/// area is complete; a dialog holds DIALOG and gives back the state it found.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game instance;

    public enum State { LOADING, PLAYING, PAUSED, AT_FLAG, MENU, SETTINGS, DIALOG, GAME_OVER, CAMERA_PAN }

    public delegate void Pause(bool paused);
    public static event Pause OnPause;
    public delegate void Arrive(Flag flag, bool isNewFlag);
    public static event Arrive OnArrive;
    public delegate void CompleteLevel(Flag flag, bool unlockNewArea);
    public static event CompleteLevel OnCompleteLevel;
    public delegate void Reset(bool userReset);
    public static event Reset OnReset;
    public delegate void GameOver();
    public static event GameOver OnGameOver;
    public delegate void CameraPan(bool start);
    public static event CameraPan OnCameraPan;
    public delegate void ToggleMenu(bool menuOn);
    public static event ToggleMenu OnToggleMenu;
    public delegate void ToggleSettings(bool settingsOn);
    public static event ToggleSettings OnToggleSettings;

    public State state = State.LOADING;

    State stateAfterPan = State.AT_FLAG;
    State stateBeforeMenu = State.AT_FLAG;
    State stateBeforeDialog;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The terrain is ready and the game is here: the loading screen goes.
        if (LoadingCanvas.instance != null) LoadingCanvas.instance.Disable();
    }

    void Update()
    {
        if (state == State.PLAYING && Energy.instance.energy <= 0f)
        {
            state = State.GAME_OVER;
            if (OnGameOver != null) OnGameOver();
        }
    }

    public void DoTogglePause()
    {
        if (state == State.PLAYING)
        {
            state = State.PAUSED;
            if (OnPause != null) OnPause(true);
        }
        else if (state == State.PAUSED || state == State.AT_FLAG)
        {
            state = State.PLAYING;
            if (OnPause != null) OnPause(false);
        }
    }

    public void DoToggleMenu()
    {
        bool menuOn = state != State.MENU;
        if (menuOn) stateBeforeMenu = state;
        state = menuOn ? State.MENU : stateBeforeMenu;
        if (OnToggleMenu != null) OnToggleMenu(menuOn);
    }

    public void DoToggleSettings()
    {
        bool settingsOn = state != State.SETTINGS;
        state = settingsOn ? State.SETTINGS : State.MENU;
        if (OnToggleSettings != null) OnToggleSettings(settingsOn);
    }

    public void ShowDialog(bool show)
    {
        if (show && state != State.DIALOG)
        {
            stateBeforeDialog = state;
            state = State.DIALOG;
        }
        else if (!show && state == State.DIALOG)
        {
            state = stateBeforeDialog;
        }
    }

    /// <summary>
    /// holdState: the pan moves the camera for the game (intro, arrival, completion), so nothing
    /// else plays until EndCameraPan; otherwise the state stays as the caller set it.
    /// </summary>
    public void StartCameraPan(bool holdState)
    {
        if (holdState) state = State.CAMERA_PAN;
        if (OnCameraPan != null) OnCameraPan(true);
    }

    public void EndCameraPan()
    {
        if (state == State.CAMERA_PAN) state = stateAfterPan;
        if (OnCameraPan != null) OnCameraPan(false);
    }

    /// <summary>
    /// Arriving at the last unvisited flag completes the area; arriving at any other flag than the
    /// one last reached is an arrival.
    /// </summary>
    public void ArriveAtFlag(Flag flag)
    {
        if (state != State.PLAYING || flag == World.instance.lastFlag)
        {
            return;
        }
        bool isNewFlag = !flag.visited;
        if (isNewFlag && World.instance.visitedFlags == World.instance.allFlags.Length - 1)
        {
            bool unlockNewArea = Settings.SetCompletedArea(Settings.GetLastLoadedAreaSeed());
            stateAfterPan = State.MENU;
            if (OnCompleteLevel != null) OnCompleteLevel(flag, unlockNewArea);
        }
        else
        {
            stateAfterPan = State.AT_FLAG;
            if (OnArrive != null) OnArrive(flag, isNewFlag);
        }
    }

    public void DoReset(bool userReset)
    {
        if (state == State.GAME_OVER) state = State.AT_FLAG;
        if (OnReset != null) OnReset(userReset);
    }

    public void GameOverPanFinished()
    {
        DoReset(false);
    }

    /// <summary>
    /// Saves the picked area and loads its terrain scene. The old terrain, with its World, was kept
    /// across scene loads and is dropped here; the loading screen shows the new area's place.
    /// </summary>
    public void SwitchArea(int x, int z)
    {
        Settings.LoadNewArea(Moon.CoordinatesToSeed(x, z));
        state = State.LOADING;
        if (LoadingCanvas.instance != null) LoadingCanvas.instance.Enable();
        TerrainLoader terrainLoader = FindObjectOfType<TerrainLoader>();
        if (terrainLoader != null) Destroy(terrainLoader.gameObject);
        Loader.LoadTerrainScene(Moon.CoordinatesToArea(x, z));
    }
}
