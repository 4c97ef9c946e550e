using UnityEngine;

/// <summary>
/// Slows the game's time while riding (Board sets timeScale from the board's height each frame);
/// pans, menus and dialogs run at normal speed.
/// </summary>
public class TimeWarp : MonoBehaviour
{
    public static TimeWarp instance;

    public float timeScale = 1f;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        Time.timeScale = Game.instance.state == Game.State.PLAYING ? timeScale : 1f;
    }
}
