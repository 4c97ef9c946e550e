/*
 * After a game over, shows the horizontal distance from the board to the last flag together with
 * the stored record, fading the texts and divider in and then out. Each arrival also submits the
 * current distance to Settings as a possible record. Reset and game over both stop any running
 * animation first. A zero alpha disables every element, so the animation enables them again before
 * it fades in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DistanceText : MonoBehaviour {
    public Text distanceText;
    public Text distanceNumberText;
    public Text distanceRecordText;
    public Text distanceRecordNumberText;
    public Image dividerImage;

    private Transform boardTransform;

    void Start () {
        Game.OnGameOver += OnGameOver;
        Game.OnReset += OnReset;
        Game.OnArrive += OnArrive;
        boardTransform = FindObjectOfType<Board>().transform;

        // The display starts hidden, since a zero alpha disables all five graphics.
        SetAlpha(0.0f);
    }

    private void OnArrive(Flag flag, bool isNewFlag) {
        // Height is dropped, so only ground distance counts; a vector of (30, 5, 40) gives 50 m.
        Vector3 distanceVector = boardTransform.position - World.instance.lastFlag.transform.position;
        distanceVector.y = 0f;
        int currentDistanceInt = Mathf.RoundToInt(distanceVector.magnitude);
        Settings.UpdateRecordDistance(currentDistanceInt);
    }

    private void OnReset(bool forcePosition) {
        // The new game starts without the last one's readout, even while it is still animating.
        StopAllCoroutines();
        SetAlpha(0f);
    }

    private void OnGameOver() {
        // A repeated game over restarts the sequence rather than running two at once.
        StopAllCoroutines();
        StartCoroutine(DistanceAnimation());
    }

    private IEnumerator DistanceAnimation() {
        yield return new WaitForSeconds(1.0f);

        distanceText.enabled = true;
        distanceNumberText.enabled = true;

        distanceRecordText.enabled = true;
        distanceRecordNumberText.enabled = true;
        dividerImage.enabled = true;

        Vector3 distanceVector = boardTransform.position - World.instance.lastFlag.transform.position;
        distanceVector.y = 0f;
        int currentDistanceInt = Mathf.RoundToInt(distanceVector.magnitude);
        distanceNumberText.text = currentDistanceInt + "m";

        // A true result is treated as a new record, so the number is left blank and the heading
        // alone announces it.
        if (Settings.UpdateRecordDistance(currentDistanceInt)) {
            distanceRecordNumberText.text = string.Empty;
            distanceRecordText.text = "NEW RECORD";
        } else {
            distanceRecordNumberText.text = Settings.GetRecordDistance() + "m";
            distanceRecordText.text = "RECORD";
        }

        // Fades in over about one second, holds for 1.7 s, then fades out at twice the speed;
        // Clamp01 makes t land exactly on 0, which disables the graphics.
        float t = 0;
        while (t < 1) {
            t = Mathf.Clamp01(t + Time.deltaTime);
            SetAlpha(t);
            yield return 0;
        }

        yield return new WaitForSeconds(1.7f);

        while(t > 0) {
            t = Mathf.Clamp01(t - Time.deltaTime * 2);
            SetAlpha(t);
            yield return 0;
        }
    }

    private void SetAlpha(float t) {
        // While visible only alpha changes, keeping each colour's rgb.
        if(t > 0) {
            distanceText.color = new Color(distanceText.color.r, distanceText.color.g, distanceText.color.b, t);
            distanceNumberText.color = new Color(distanceNumberText.color.r, distanceNumberText.color.g, distanceNumberText.color.b, t);
            distanceRecordText.color = new Color(distanceRecordText.color.r, distanceRecordText.color.g, distanceRecordText.color.b, t);
            distanceRecordNumberText.color = new Color(distanceRecordNumberText.color.r, distanceRecordNumberText.color.g, distanceRecordNumberText.color.b, t);
            dividerImage.color = new Color(dividerImage.color.r, dividerImage.color.g, dividerImage.color.b, t);
        } else {
            distanceText.enabled = false;
            distanceNumberText.enabled = false;
            distanceRecordText.enabled = false;
            distanceRecordNumberText.enabled = false;
            dividerImage.enabled = false;
        }
    }

    private void OnDisable() {
        Game.OnGameOver -= OnGameOver;
        Game.OnReset -= OnReset;
        Game.OnArrive -= OnArrive;
    }
}
