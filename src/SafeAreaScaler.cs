/*
 * Sets the sizeDelta of every RectTransform tagged ScreenRect from the difference between the safe
 * area and the full screen. The sizes are recomputed at the end of the frame after each aspect
 * change. The init flag makes any repeat call to Start return at once.
 */
using UnityEngine;
using System.Collections;

public class SafeAreaScaler : MonoBehaviour {

    private RectTransform[] screenRects;
    private float originalWidth, originalHeight;
    private bool init = false;

    // Use this for initialization
    void Start () {
        if(init) {
            return;
        }

        CameraBase.OnAspectChange += OnAspectChange;

        // At least one tagged object must exist, or screenRects[0] below throws.
        GameObject[] rectGos = GameObject.FindGameObjectsWithTag("ScreenRect");
        screenRects = new RectTransform[rectGos.Length];
        for(int i = 0 ; i < rectGos.Length ; i++) {
            screenRects[i] = rectGos[i].GetComponent<RectTransform>();
        }

        originalWidth = screenRects[0].sizeDelta.x;
        originalHeight = screenRects[0].sizeDelta.y;

        init = true;
        OnAspectChange(0f);
    }

    void OnAspectChange(float aspect) {
        if(!init) {
            Start();
        }

        StartCoroutine(DelayedScale());
    }

    /// <summary>
    /// Runs after the frame ends and then reads Screen. For example, a safe height 234 px shorter
    /// than the screen gives -117 px, which is scaled by REFERENCE_HEIGHT / Screen.height. The
    /// width works the same way, and every tagged rect gets the same pair.
    /// </summary>
    IEnumerator DelayedScale() {
        yield return new WaitForEndOfFrame();

        float widthScale = Screen.safeArea.width - Screen.width;
        widthScale = widthScale * 0.5f * Menu.REFERENCE_WIDTH / (Screen.width);

        float heightScale = Screen.safeArea.height - Screen.height;
        heightScale = heightScale * 0.5f * Menu.REFERENCE_HEIGHT / Screen.height;

        for(int i = 0 ; i < screenRects.Length ; i++) {
            screenRects[i].sizeDelta = new Vector2(widthScale, heightScale);
        }
    }

    /// <summary>
    /// Unsubscribes the aspect handler added in Start.
    /// </summary>
    void OnDisable() {
        CameraBase.OnAspectChange -= OnAspectChange;
    }
}
