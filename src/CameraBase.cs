using UnityEngine;

/// <summary>
/// Base of the game's cameras: fits the field of view to the screen's aspect and tells listeners when
/// the aspect changes.
/// </summary>
public class CameraBase : MonoBehaviour
{
    public delegate void AspectChange(float aspect);
    public static event AspectChange OnAspectChange;

    /// <summary>
    /// The narrowest (portrait) aspect laid out for, 1:2; the widest is its inverse, 2:1.
    /// </summary>
    public const float NARROWEST_ASPECT = 0.5f;
    const float LANDSCAPE_FIELD_OF_VIEW = 60f;

    protected Camera camera;
    protected float fieldOfView = LANDSCAPE_FIELD_OF_VIEW;
    protected float aspect;

    protected virtual void Start()
    {
        camera = GetComponent<Camera>();
        UpdateFOV(true);
    }

    protected void UpdateFOV(bool force)
    {
        float newAspect = GetAspect();
        if (!force && newAspect == aspect)
        {
            return;
        }
        aspect = newAspect;
        // Landscape keeps the vertical view; portrait keeps the horizontal view of a square screen,
        // so a narrow screen sees taller.
        float halfHeight = Mathf.Tan(LANDSCAPE_FIELD_OF_VIEW * 0.5f * Mathf.Deg2Rad) / Mathf.Min(aspect, 1f);
        fieldOfView = 2f * Mathf.Atan(halfHeight) * Mathf.Rad2Deg;
        camera.fieldOfView = fieldOfView;
        if (OnAspectChange != null) OnAspectChange(aspect);
    }

    public static float GetAspect()
    {
        return Mathf.Clamp((float)Screen.width / Screen.height, NARROWEST_ASPECT, 1f / NARROWEST_ASPECT);
    }
}
