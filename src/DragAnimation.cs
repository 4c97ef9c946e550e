/*
 * Runs hint overlays that fade in and out across this object's UI graphics. When play resumes from
 * a pause more than two minutes after the last showing, AnimateSimple fades a short text in, holds
 * it and fades it out. Animate steps through a longer steering-then-release sequence that waits on
 * the player's rotation input. Arriving at a flag, game over, or leaving the PLAYING state while
 * running all abort by stopping coroutines and hiding every graphic. running and bouncing are
 * shared with Update, which moves the circle and watches the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DragAnimation : MonoBehaviour {
    public RectTransform circleRectTransform;
    public RectTransform circleRectDottedTransform;
    public Text text;
    public Text simpleText;
    private Controls controls;
    private bool bouncing;
    private bool running;

    /// <summary>
    /// Starting at -120 makes the first unpause count as more than two minutes since the last
    /// showing.
    /// </summary>
    private float lastDragShowTime = -120f;

    private void Start() {
        SetAlpha(0f);
        controls = FindObjectOfType<Controls>();
        Game.OnPause += OnPause;
        Game.OnGameOver += OnGameOver;
        Game.OnArrive += OnArrive;
    }

    private void OnArrive(Flag flag, bool isNewFlag) {
        AbortTutorial();
    }

    private void OnGameOver() {
        AbortTutorial();
    }

    private void OnPause(bool paused) {
        if(paused == false) {
            float timeSinceLastDrag = Time.time - lastDragShowTime;
            Debug.Log("Time since last drag: " + timeSinceLastDrag);
            // Two minutes; the timestamp is taken when the hint starts, not when it ends.
            if(timeSinceLastDrag > 2 * 60) {
                lastDragShowTime = Time.time;
                StopAllCoroutines();
                StartCoroutine(AnimateSimple());
            }
        }
    }

    private void Update() {
        if(running) {
            float offset = Mathf.Sin(Time.time * 7);

            if(bouncing) {
                // The circle bounces side to side by up to 5% of Menu.REFERENCE_WIDTH each way, at
                // about 1.1 cycles a second.
                circleRectTransform.anchoredPosition = new Vector3(offset * 0.5f * Menu.REFERENCE_WIDTH * 0.1f, circleRectTransform.anchoredPosition.y, 0f);
            }
            if(Game.instance.state != Game.State.PLAYING) {
                AbortTutorial();
            }
        }
    }

    private IEnumerator Animate() {
        yield return new WaitForSeconds(2f);
        float t = 0;
        text.text = "DRAG TO STEER";
        bouncing = true;
        running = true;

        circleRectTransform.gameObject.SetActive(true);
        circleRectDottedTransform.gameObject.SetActive(false);

        while (t < 1f) {
            t += Time.deltaTime;
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            SetAlpha(e);
            yield return 0;
        }

        float accumulatedSteering = 0;
        // Waits for steering: with full input (|rotationInput| of 1) the sum reaches 20 after one
        // second, and with half input after two.
        while(accumulatedSteering < 20) {
            accumulatedSteering += Mathf.Abs(controls.rotationInput) * Time.deltaTime * 20;
            yield return 0;
        }

        while (t > 0) {
            t -= Time.deltaTime;
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            SetAlpha(e);
            yield return 0;
        }

        circleRectTransform.gameObject.SetActive(false);
        circleRectDottedTransform.gameObject.SetActive(false);

        bouncing = false;
        circleRectTransform.anchoredPosition = new Vector3(0f, circleRectTransform.anchoredPosition.y, 0f);
        // The steering hint has fully faded before the text switches, so the change is not seen.
        text.text = "RELEASE TO JUMP";

        while(t < 1f) {
            t += Time.deltaTime;
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            SetAlpha(e);
            yield return 0;
        }

        circleRectTransform.gameObject.SetActive(true);
        circleRectDottedTransform.gameObject.SetActive(false);

        // Four pulses follow: the solid circle for 0.5 s, then the dotted one growing to 1.1 scale
        // over a tenth of a second, then both hidden for 1 s.
        for(int i = 0; i < 4; i++) {
            circleRectTransform.gameObject.SetActive(true);
            circleRectDottedTransform.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            circleRectTransform.gameObject.SetActive(false);
            circleRectDottedTransform.gameObject.SetActive(true);
            t = 0;
            while(t < 1f) {
                t += Time.deltaTime * 10;
                float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
                circleRectDottedTransform.localScale = Vector3.one * (1f + e * 0.1f);
                SetAlpha(e);
                yield return 0;
            }
            
            circleRectTransform.gameObject.SetActive(false);
            circleRectDottedTransform.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
        }

        // After the last pulse t is at 1 or above, so this fade starts from full.
        while(t > 0f) {
            t -= Time.deltaTime;
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            SetAlpha(e);
            yield return 0;
        }
        SetAlpha(0f);

        running = false;
    }

    private IEnumerator AnimateSimple() {
        yield return new WaitForSeconds(2f);
        simpleText.enabled = true;
        running = true;

        float t = 0f;
        while(t < 1f) {
            t = Mathf.Clamp01(t + Time.deltaTime);
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            simpleText.color = new Color(1f, 1f, 1f, e);
            yield return 0;
        }

        yield return new WaitForSeconds(2f);

        while(t > 0f) {
            t = Mathf.Clamp01(t - Time.deltaTime);
            float e = EasingCurves.easeInOutCubic(0.0f, 1.0f, t);
            simpleText.color = new Color(1f, 1f, 1f, e);
            yield return 0;
        }

        simpleText.enabled = false;
    }

    private void SetAlpha(float alpha) {
        // The true argument includes inactive children, so circles switched off with SetActive
        // still get their alpha.
        var graphics = GetComponentsInChildren<MaskableGraphic>(true);
        // At zero or below, the graphics are disabled rather than left transparent; any positive
        // alpha enables them all again.
        if(alpha <= 0f) {
            foreach(var graphic in graphics) {
                graphic.enabled = false;
                simpleText.enabled = false;
            }
        } else {
            foreach(var graphic in graphics) {
                graphic.color = new Color(
                    graphic.color.r,
                    graphic.color.g,
                    graphic.color.b,
                    alpha
                );
                graphic.enabled = true;
            }
        }
    }

    private void AbortTutorial() {
        Debug.Log("Abort tutorial");
        running = false;
        // Coroutines are stopped before hiding, so no running sequence can enable the graphics
        // again.
        StopAllCoroutines();
        SetAlpha(0f);
    }

    private void OnDisable() {
        Game.OnPause -= OnPause;
        Game.OnGameOver -= OnGameOver;
        Game.OnArrive -= OnArrive;
    }
}
