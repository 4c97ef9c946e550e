using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static partial class Player
{
    /// <summary>
    /// Presses the button on the active GameObject of that name, as a tap on it would (only when
    /// it is interactable); null when no such button is on screen.
    /// </summary>
    public static Button Press(string name)
    {
        foreach (Button button in Object.FindObjectsOfType<Button>())
        {
            if (button.name != name) continue;
            if (button.interactable) button.onClick.Invoke();
            return button;
        }
        return null;
    }

    /// <summary>
    /// What the screen shows: the texts that are drawn inside their canvas, where the main camera
    /// is and looks, and what is heard: each playing audio source.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            string shown = Regex.Replace(text.text, "<[^>]*>", string.Empty).Trim();
            Canvas canvas = text.GetComponentInParent<Canvas>();
            if (!text.enabled || shown.Length == 0 || text.color.a <= 0.01f || canvas == null || !canvas.enabled) continue;
            Vector3 place = canvas.transform.InverseTransformPoint(text.transform.position);
            Rect area = ((RectTransform)canvas.transform).rect;
            if (place.x < area.xMin || place.x > area.xMax || place.y < area.yMin || place.y > area.yMax) continue;
            screen.AppendLine("text " + text.name + ": " + shown.Replace("\n", " / "));
        }
        Camera camera = Camera.main;
        if (camera != null)
        {
            Vector3 angles = camera.transform.eulerAngles;
            screen.AppendLine("camera " + camera.name + " at " + camera.transform.position + " facing yaw " + angles.y.ToString("F0") + " pitch " + angles.x.ToString("F0"));
        }
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            if (source.isPlaying) screen.AppendLine("sound " + source.name + ": " + source.clip.name + " volume " + source.volume.ToString("F2"));
        }
        return screen.ToString();
    }
}
