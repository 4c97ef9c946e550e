/*
 * Places one on-screen marker for a world target that carries a Flag. When the target is in view,
 * the marker sits over it with a distance label and a line joining them; otherwise a rotated arrow
 * is pinned to the screen edge toward it, or hidden once the flag is visited. Init must run first:
 * it caches the canvas, camera and flag, subscribes to game events and starts the distance
 * coroutine. Directions then calls UpdateUI and afterwards UpdateAdditionalUI each frame, while
 * the coroutine refreshes the distance, close and label text every interval seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DirectionArrow : MonoBehaviour {
    /// <summary>
    /// Used as both x and y of an anchored position far outside the canvas, which is how the
    /// marker, label and line are hidden without being disabled.
    /// </summary>
    public const float MAX_DISTANCE = 1000;

    private Transform currentTarget;
    private Flag currentFlag;

    private Canvas canvas;
    private RectTransform canvasRectTransform;
    private RectTransform rectTransform;
    private Camera camera;

    public Image arrow;
    public Text distanceText;
    public Text flagLetterText;

    public Image lineImage;
    public Image dotImage;

    private int index;
    public bool close;
    public bool isEnabled = true;
    private RectTransform menuParentRectTransform;
    private float distanceToTarget;
    public bool isArrow;
    public bool wasVisible;
    private float interval = 0.05f;
    private Vector3 originalLocalScale = Vector3.zero;

    public void Init(Transform currentTarget, int index, RectTransform menuParentRectTransform) {
        this.currentTarget = currentTarget;
        this.index = index;
        canvas = GetComponentInParent<Canvas>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform>();

        // The label and line are moved to the marker's parent, so the z rotation that UpdateUI
        // gives this transform does not turn them and their anchored positions share the marker's
        // space.
        distanceText.transform.SetParent(transform.parent);
        lineImage.transform.SetParent(transform.parent);
        lineImage.transform.localScale = Vector3.one;

        camera = Camera.main;
        currentFlag = currentTarget.GetComponent<Flag>();
        this.menuParentRectTransform = menuParentRectTransform;
        Debug.Log(menuParentRectTransform);

        Game.OnToggleMenu += OnToggleMenu;
        Game.OnCompleteLevel += OnCompleteLevel;
        Game.OnCameraPan += OnCameraPan;

        StartCoroutine(UpdateDistance());

        arrow.color = new Color(1f, 1f, 1f, 0.9f);
        flagLetterText.color = arrow.color;
        lineImage.color = arrow.color;
        distanceText.color = arrow.color;
    }

    private void OnCameraPan(bool start) {
        // The marker is disabled while a pan runs; when the pan ends it returns only outside the
        // menu, settings and loading states.
        isEnabled = !start && Game.instance.state != Game.State.MENU && Game.instance.state != Game.State.SETTINGS && Game.instance.state != Game.State.LOADING;
    }

    private void OnCompleteLevel(Flag flag, bool unlockNewArea) {
        isEnabled = false;
    }

    private void OnToggleMenu(bool menuOn) {
        isEnabled = !menuOn;
    }

    private IEnumerator UpdateDistance() {
        // One frame is skipped before localScale is read, and a random wait of up to interval
        // seconds spreads the refreshes of many markers over different frames.
        yield return 0;
        originalLocalScale = transform.localScale;
        yield return new WaitForSeconds(UnityEngine.Random.value * interval);
        while(true) {
            distanceToTarget = Vector3.Distance(camera.transform.position, currentTarget.position);
            // Under 10 m the marker counts as close: UpdateUI hides its text and line, and
            // Directions and UpdateAdditionalUI skip them.
            close = distanceToTarget < 10;
            distanceText.text = Mathf.Round(distanceToTarget) + "m";

            flagLetterText.text = currentFlag.visited ? (currentFlag.flagLetter) : "·";
            yield return new WaitForSeconds(interval);
        }
    }

    public void UpdateUI() {
        if (currentTarget == null) return;

        // A disabled marker is parked off-canvas with its label and line and put in arrow mode, so
        // Directions skips its label and UpdateAdditionalUI parks the line.
        if(!isEnabled) {
            rectTransform.anchoredPosition = new Vector3(MAX_DISTANCE, MAX_DISTANCE, 0);
            distanceText.rectTransform.anchoredPosition = rectTransform.anchoredPosition;
            lineImage.rectTransform.anchoredPosition = rectTransform.anchoredPosition;
            SetImageArrow(true);
            return;
        }

        Vector3 screenCenter = new Vector3(Screen.width, Screen.height, 0) / 2;
        Vector3 screenPoint = camera.WorldToScreenPoint(currentTarget.position);

        // Within screen
        if(screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < Screen.width && screenPoint.y > 0 & screenPoint.y < Screen.height) {
            screenPoint -= screenCenter;
            screenPoint.x = screenPoint.x * -1;
            transform.localRotation = Quaternion.identity;
            SetImageArrow(false);
        } else {
            if(currentFlag.visited) {
                rectTransform.anchoredPosition = new Vector3(MAX_DISTANCE, MAX_DISTANCE, 0);
                distanceText.rectTransform.anchoredPosition = rectTransform.anchoredPosition;
                lineImage.rectTransform.anchoredPosition = rectTransform.anchoredPosition;
                SetImageArrow(true);
                return;
            }

            SetImageArrow(true);
            // A point behind the camera projects mirrored, so it is flipped to keep the arrow
            // pointing the right way.
            if (screenPoint.z < 0) screenPoint *= -1;
            screenPoint -= screenCenter;
            // The angle is turned by -90 degrees, the same value used for the z rotation below, so
            // m equals -tan of the direction. The point goes on the top or bottom edge along that
            // ray, then onto a side edge if it passes it, with x mirrored. Example on 1920x1080:
            // an offset of (100, 10) gives m = -0.1 and (-5400, 540); that is past -960, so it
            // becomes (-960, 96), the right edge 96 px above the centre.
            float angle = Mathf.Atan2(screenPoint.y, screenPoint.x);
            angle -= 90 * Mathf.Deg2Rad;
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            float m = cos / sin;

            if (cos > 0) {
                screenPoint = new Vector3(screenCenter.y / m, screenCenter.y, 0);
            } else {
                screenPoint = new Vector3(-screenCenter.y / m, -screenCenter.y, 0);
            }

            if (screenPoint.x > screenCenter.x) {
                screenPoint = new Vector3(screenCenter.x, screenCenter.x * m, 0);
            } else if (screenPoint.x < -screenCenter.x) {
                screenPoint = new Vector3(-screenCenter.x, -screenCenter.x * m, 0);
            }

            transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
        }

        // The margin shrinks the mapping so that edge arrows stay inside the canvas; with a
        // 1920-wide canvas and screen, an x offset of 960 maps to 935.
        float margin = 50;

        Vector3 canvasPos = new Vector3(
            -screenPoint.x * (canvasRectTransform.rect.width - margin) / Screen.width,
              screenPoint.y * (canvasRectTransform.rect.height - margin) / Screen.height,
            0
        );

        rectTransform.anchoredPosition = canvasPos;

        if(!isArrow) {
            // The label sits at 17% of the canvas height, shifted by the menu parent's offset from
            // Menu.SLIDED_DOWN_POSITON, and at least 30 units above the marker. Its y is reset
            // here every frame, so the 20-unit drop that Directions may add does not build up.
            Vector2 intendedDistancePosition = new Vector3(rectTransform.anchoredPosition.x, canvasRectTransform.rect.height * 0.17f);
            if(!close) {
                intendedDistancePosition.y += menuParentRectTransform.anchoredPosition.y - Menu.SLIDED_DOWN_POSITON;
                intendedDistancePosition.y = Mathf.Max(intendedDistancePosition.y, rectTransform.anchoredPosition.y + 30);
                distanceText.rectTransform.anchoredPosition = intendedDistancePosition;
            } else {
                // Close: the text and the line are hidden off screen, as a hidden marker is.
                distanceText.rectTransform.anchoredPosition = new Vector3(MAX_DISTANCE, MAX_DISTANCE, 0);
                lineImage.rectTransform.anchoredPosition = distanceText.rectTransform.anchoredPosition;
            }
        }
    }

    public void UpdateAdditionalUI() {
        // This runs after Directions has moved the labels. The line starts 12 units above the
        // marker and is 20 shorter than the gap to the label: a marker at y 100 and a label at 300
        // give a line at 112 with height 180.
        if(close) return;
        if(!isArrow) {
            lineImage.rectTransform.anchoredPosition = rectTransform.anchoredPosition + Vector2.up * 12f;
            float height = Mathf.Abs(rectTransform.anchoredPosition.y - distanceText.rectTransform.anchoredPosition.y) - 20f;
            lineImage.rectTransform.sizeDelta = new Vector2(1, height);
        } else {
            lineImage.rectTransform.anchoredPosition = new Vector3(MAX_DISTANCE, MAX_DISTANCE, 0);
        }
    }

    private void SetImageArrow(bool b) {
        // true shows the edge arrow and hides the letter and distance, and false does the reverse;
        // wasVisible records the in-view case.
        arrow.enabled = b;
        flagLetterText.enabled = !b;
        distanceText.enabled = !b;
        isArrow = b;
        wasVisible = !isArrow;
    }

    private void OnDisable() {
        Game.OnCompleteLevel -= OnCompleteLevel;
        Game.OnToggleMenu -= OnToggleMenu;
        Game.OnCameraPan -= OnCameraPan;
    }
}
