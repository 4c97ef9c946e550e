/*
 * Shows a text label that counts up to the gate time bonus and then hides it. Start registers the
 * single instance, caches components and records the label's anchored position, then pushes the
 * label 2000 units right, off its spot. ShowAddTime restarts the Animate coroutine, which puts the
 * label back, counts up at 30 units per second, holds the final value for a second and pushes the
 * label away again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeAdderUI : MonoBehaviour
{
    public static TimeAdderUI instance;

    Camera camera;
    Board board;
    Text text;
    Canvas canvas;
    RectTransform canvasRectTransform;
    RectTransform rectTransform;
    Vector2 defaultPosition;
    // Use this for initialization
    void Start()
    {
		if(instance != null){
            Destroy(gameObject);
            return;
        }
        instance = this;

        canvas = GetComponentInParent<Canvas>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();
        camera = GameObject.FindObjectOfType<CameraController>().GetComponent<Camera>();
        board = GameObject.FindObjectOfType<Board>();
        text = GetComponent<Text>();
        rectTransform = GetComponent<RectTransform>();
        defaultPosition = rectTransform.anchoredPosition;

        rectTransform.anchoredPosition += Vector2.right * 2000;
    }

    public void ShowAddTime(){
        StopAllCoroutines();
        StartCoroutine(Animate());
    }

    IEnumerator Animate(){
        float t = 0;

        rectTransform.anchoredPosition = defaultPosition;

        while(t < Energy.GATE_TIME){
            // Clamping stops t at GATE_TIME, so the last frame shows the exact value; at 60 fps
            // each frame adds 0.5.
            t = Mathf.Clamp(t + Time.deltaTime * 30, 0, Energy.GATE_TIME);
            UpdateText(t);
            yield return null;
        }
        UpdateText(Energy.GATE_TIME);
        yield return new WaitForSeconds(1);
        rectTransform.anchoredPosition += Vector2.right * 2000;
    }

    void UpdateText(float t){
        int whole = Mathf.FloorToInt(t);
        int decimals = Mathf.RoundToInt(Mathf.Repeat(t, 1) * 100f);
        // A fraction such as 0.996 rounds to 100, which would print three digits, so it wraps to 0
        // and carries into the whole part.
        if(decimals == 100){
            decimals = 0;
            whole++;
        }
        text.text = "+" + whole.ToString("D2") + "." + decimals.ToString("D2");
    }
}
