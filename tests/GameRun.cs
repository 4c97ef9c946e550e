using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started as the host starts it: a fresh player (its saved data in its own folder, kept
/// across a restart), the host's scenes, frames at 60 a second and the host's input.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string dataPath;
    public readonly List<string> log = new List<string>();

    public GameRun(string dataPath = null)
    {
        this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Start();
    }

    void Start()
    {
        Application.printLog = false;
        Engine.DataPath = dataPath;
        Engine.Reset();
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
        Player.Register();
        SceneManager.LoadScene(Player.LOGO_SCENE);
        Engine.Step();
    }

    void Record(string condition, string stackTrace, LogType type) { log.Add(condition); }

    /// <summary>
    /// Quits and starts the player again on the same saved data.
    /// </summary>
    public void Restart()
    {
        Engine.Quit();
        log.Clear();
        Start();
    }

    public static Game.State State { get { return Game.instance == null ? Game.State.LOADING : Game.instance.state; } }

    public bool Until(Func<bool> condition, float seconds = 30f) { return Engine.RunUntil(condition, seconds); }

    public void Wait(float seconds) { Engine.Run(seconds); }

    /// <summary>
    /// A run started in the area of that seed and standing at its first flag.
    /// </summary>
    public static GameRun AtFlag(int seed)
    {
        GameRun run = new GameRun();
        SaveArea(seed);
        run.Restart();
        run.ToFirstFlag();
        return run;
    }

    /// <summary>
    /// From a flag, through the menu to the settings screen.
    /// </summary>
    public void ToSettings()
    {
        Click("Menu Button");
        Wait(0.6f);
        Click("Settings Button");
        Wait(0.6f);
        Assert.Equal(Game.State.SETTINGS, State);
    }

    /// <summary>
    /// Boots through the logo and the terrain into the Main scene and waits out the intro pan.
    /// </summary>
    public void ToFirstFlag()
    {
        Assert.True(Until(() => State == Game.State.AT_FLAG, 60f), "the game never stood at a flag; errors: " + string.Join("\n", Engine.Errors));
    }

    public void Click(string name)
    {
        Button button = Player.Press(name);
        Assert.True(button != null, "no active button " + name);
        Assert.True(button.interactable, name + " is not interactable");
        Engine.Step();
    }

    public void Down(float x, float y) { Engine.PointerDown(x, y); Engine.Step(); }
    public void Move(float x, float y) { Engine.PointerMove(x, y); Engine.Step(); }
    public void Up(float x, float y) { Engine.PointerUp(x, y); Engine.Step(); }
    public void Key(KeyCode key) { Engine.PressKey(key); Engine.Step(); }

    /// <summary>
    /// GO: rides on from the flag, closing the hints that stop the ride on the way.
    /// </summary>
    public void Ride()
    {
        Click("GO Button");
        Assert.Equal(Game.State.PLAYING, State);
    }

    /// <summary>
    /// While stopped at a flag: puts the board on the ground some way before the place, heading
    /// along the direction (or from where the board is), and lets it settle there.
    /// </summary>
    public void PlaceBefore(Vector3 place, float distance, Vector3 direction = default(Vector3))
    {
        Assert.Equal(Game.State.AT_FLAG, State);
        Steering steering = Find<Steering>();
        if (direction == Vector3.zero) direction = place - steering.transform.position;
        direction.y = 0f;
        steering.transform.position = World.instance.GetGroundAt(place - direction.normalized * distance);
        steering.transform.rotation = Quaternion.LookRotation(direction);
        Engine.Step();
    }

    /// <summary>
    /// Saves the area to load at the next start, as picking it on the moon does.
    /// </summary>
    public static void SaveArea(int seed)
    {
        Settings.LoadNewArea(seed);
        PlayerPrefs.Save();
    }

    public bool ScreenShows(string text) { return Player.Show().Contains(text); }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public void Dispose()
    {
        Engine.Reset();
        Application.logMessageReceived -= Record;
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
