/*
 * Draws a circle that follows the pointer's x at a fixed height while the primary mouse button is
 * held, and plays an expanding, fading dotted circle on release. Screen pixels are converted to
 * canvas units using the parent canvas rect cached in Start.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class DragTutorialOverlay : MonoBehaviour {
    public Image dragCircle;
    public Image dragCircleDotted;
    private Canvas canvas;
    private RectTransform canvasRectTransform;

    private void Start() {
        canvas = GetComponentInParent<Canvas>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();
    }

    private void Update() {
        // The press frame falls into this empty branch, so the circle appears only from the next
        // held frame.
        if(Input.GetMouseButtonDown(0)) {
        } else if(Input.GetMouseButton(0)) {
            dragCircle.enabled = true;
            Vector3 canvasCenterPosition = new Vector3(Screen.width, Screen.height, 0f) * 0.5f;
            // x is mirrored here and negated again in canvasPos, so the circle follows the
            // pointer, and y is fixed at 20% of the screen height. Example: at width 1920 a
            // pointer x of 1440 gives -480, so canvas x is +480 scaled by canvas width over 1920,
            // and y is -30% of the canvas height.
            Vector3 screenCenterDelta = new Vector3(Screen.width - Input.mousePosition.x, Screen.height * 0.2f, 0f) - canvasCenterPosition;

            Vector3 canvasPos = new Vector3(
            -screenCenterDelta.x * (canvasRectTransform.rect.width) / Screen.width,
              screenCenterDelta.y * (canvasRectTransform.rect.height) / Screen.height,
            0
            );

            dragCircle.rectTransform.anchoredPosition = canvasPos;
        } else if(Input.GetMouseButtonUp(0)) {
            StartCoroutine(ReleaseRoutine());
        }
    }

    private IEnumerator ReleaseRoutine() {
        dragCircle.enabled = false;
        dragCircleDotted.enabled = true;

        float t = 0;
        while(t < 1f) {
            t = Mathf.Clamp01(t + Time.deltaTime);
            // Over one second the dotted circle grows toward 1.2 scale while its alpha falls as
            // the eased value rises.
            float te = EasingCurves.easeOutQuart(0.0f, 1.0f, t);
            dragCircleDotted.rectTransform.localScale = Vector3.one * (1f + te * 0.2f);
            dragCircleDotted.color = new Color(1f, 1f, 1f, (1f - te));
            yield return 0;
        }
        dragCircleDotted.enabled = false;
    }

    private IEnumerator TouchRoutine() {
        dragCircle.enabled = false;
        dragCircleDotted.enabled = true;

        // Runs the same curve in reverse, starting from t = 1.
        float t = 1f;
        while(t > 0f) {
            t = Mathf.Clamp01(t - Time.deltaTime);
            float te = EasingCurves.easeOutQuart(0.0f, 1.0f, t);
            dragCircleDotted.rectTransform.localScale = Vector3.one * (1f + te * 0.2f);
            dragCircleDotted.color = new Color(1f, 1f, 1f, (1f - te));
            yield return 0;
        }
        dragCircleDotted.enabled = false;
        dragCircle.enabled = false;
    }
}
