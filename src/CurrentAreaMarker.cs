/*
 * Replays a shrink-in animation on the marker each time the menu opens: it hides the renderer,
 * waits briefly, then eases the scale down from five times its size to its normal size. The
 * subscription to the menu event lasts only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurrentAreaMarker : MonoBehaviour
{
    private Vector3 defaultScale;
    private Renderer renderer;

    private bool waitForCameraPan;

    void Start ()
    {
        defaultScale = transform.localScale;
        renderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Subscribes on every enable, since OnDisable unsubscribes and Start runs only once.
    /// </summary>
    void OnEnable()
    {
        Game.OnToggleMenu += OnToggleMenu;
    }

    /// <summary>
    /// Only opening the menu replays the animation. Closing it leaves the marker as it is.
    /// </summary>
    void OnToggleMenu(bool menuOn)
    {
        if(menuOn)
        {
            renderer.enabled = false;
            // Stopping first keeps a quick second toggle from running two animations that fight
            // over the scale.
            StopAllCoroutines();
            StartCoroutine(Animate());
        }
    }

    IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.25f);
        renderer.enabled = true;

        float timer = 0;
        while(timer < 1)
        {
            // The timer advances at twice real time, so the shrink lasts about half a second after
            // the 0.25 s hidden delay.
            timer = Mathf.Clamp01(timer + Time.deltaTime * 2f);
            float t = EasingCurves.easeOutQuad(0, 1, timer);

            // Eases from five times the default scale down to the default, e.g. at t = 0.5 it is
            // 0.5 × 5 + 0.5 = 3 times the default.
            transform.localScale = (1 - t) * defaultScale * 5 + t * defaultScale;

            yield return null;
        }
    }

    private void OnDisable()
    {
        Game.OnToggleMenu -= OnToggleMenu;
    }

}
