// Stand-in for the Unity engine: the Canvas and the UI components (Unity's UI package). They keep what
// the scripts set; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine
{
    [RequireRectTransform]
    public sealed class Canvas : Behaviour
    {
        float scale = 1f;

        /// <summary>
        /// Canvas units per screen pixel: a root canvas spans the screen divided by it.
        /// </summary>
        public float scaleFactor { get { return scale; } set { scale = value; FitScreen(); } }

        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }

        internal void FitScreen()
        {
            if (isRootCanvas) ((RectTransform)transform).sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;

        /// <summary>
        /// Unity's default block also holds a selected colour, a colour multiplier of 1 and a fade
        /// duration of 0.1 seconds; this struct has none of them.
        /// </summary>
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
                    pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
                    disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
                };
            }
        }
    }

    [RequireRectTransform]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    [RequireRectTransform]
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Constraint constraint;
        public int constraintCount = 2;
    }

    [RequireRectTransform]
    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }
}
