using UnityEngine;

/// <summary>
/// Reads the pointer: touches, the horizontal drag that steers, the per-frame drag that turns the
/// moon, and double taps. The GO/STOP button and Escape pause and resume the ride; number keys pick
/// the cinematic camera modes.
/// </summary>
public class Controls : MonoBehaviour
{
    public delegate void Touch();
    public static event Touch OnStartTouch;
    public static event Touch OnEndTouch;
    public static event Touch OnDoubleTap;

    /// <summary>
    /// A drag over this share of the screen width steers fully.
    /// </summary>
    const float FULL_STEER_DRAG = 0.25f;
    const float DOUBLE_TAP_TIME = 0.3f;

    public bool touching;
    public float rotationInput;
    /// <summary>
    /// The pointer's movement this frame, in screen widths.
    /// </summary>
    public Vector3 dragSpeed;

    Vector3 touchStartPosition;
    Vector3 lastPointerPosition;
    float lastTapTime = -1f;

    void Update()
    {
        Vector3 pointer = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            touching = true;
            touchStartPosition = pointer;
            lastPointerPosition = pointer;
            // Unscaled time, so a slowed jump doesn't stretch the double tap.
            bool doubleTap = lastTapTime >= 0f && Time.unscaledTime - lastTapTime < DOUBLE_TAP_TIME;
            lastTapTime = doubleTap ? -1f : Time.unscaledTime;
            if (OnStartTouch != null) OnStartTouch();
            if (doubleTap && OnDoubleTap != null) OnDoubleTap();
        }
        if (touching)
        {
            dragSpeed = (pointer - lastPointerPosition) / Screen.width;
            lastPointerPosition = pointer;
            float steer = Mathf.Clamp((pointer.x - touchStartPosition.x) / (Screen.width * FULL_STEER_DRAG), -1f, 1f);
            rotationInput = Settings.GetInvertControlsOn() ? -steer : steer;
        }
        if (Input.GetMouseButtonUp(0))
        {
            touching = false;
            dragSpeed = Vector3.zero;
            rotationInput = 0f;
            if (OnEndTouch != null) OnEndTouch();
        }
        for (int mode = 0; mode <= 4; mode++)
        {
            if (Input.GetKeyDown(KeyCode.Alpha0 + mode))
            {
                CameraController cameraController = FindObjectOfType<CameraController>();
                cameraController.SetCinematicState(mode);
                if (mode > 0) cameraController.SetCinematicCamera();
            }
        }
    }

    public void TogglePause()
    {
        Game.instance.DoTogglePause();
    }
}
