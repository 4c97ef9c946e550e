/*
 * Plays a trick on the board's visual when the board jumps with a left or right swipe: a full roll
 * about the local z axis while pushing the steering sideways. The roll ends on landing, after one
 * turn or when play stops. The rest rotation is saved in Start and restored after each roll. Other
 * routines spin the board about y and snap it on landing, or boost it up or forward after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tricks : MonoBehaviour
{
    private Board board;
    private Steering steering;
    private Controls controls;
    private Quaternion defaultRotation;
    private SwipeRecognition swipeRecognition;

    void Start()
    {
        board = GetComponentInParent<Board>();
        steering = FindObjectOfType<Steering>();
        controls = FindObjectOfType<Controls>();
        swipeRecognition = FindObjectOfType<SwipeRecognition>();

        defaultRotation = transform.localRotation;

        Board.OnJump += OnJump;
    }

    /// <summary>
    /// Each jump checks the latest swipe, and a new sideways trick cancels the one running.
    /// </summary>
    void OnJump(float ySpeed)
    {
        SwipeRecognition.SwipeGesture swipeGesture = swipeRecognition.GetSwipeGesture();
        if(swipeGesture == SwipeRecognition.SwipeGesture.LEFT || swipeGesture == SwipeRecognition.SwipeGesture.RIGHT)
        {
            StopAllCoroutines();
            StartCoroutine(SpinSidewards(swipeGesture));
        }
    }

    IEnumerator SpinSidewards(SwipeRecognition.SwipeGesture swipeGesture)
    {
        // A right swipe rolls -360 degrees and pushes toward the steering's right. A left swipe
        // mirrors both.
        float targetAngle = swipeGesture == SwipeRecognition.SwipeGesture.RIGHT ? -360 : 360;
        Vector3 direction = swipeGesture == SwipeRecognition.SwipeGesture.RIGHT ? steering.transform.right : -steering.transform.right;
        float rotationDirection = swipeGesture == SwipeRecognition.SwipeGesture.RIGHT ? 1 : -1;

        float timer = 0;
        float timeScaleAmount = 0;

        // With timeScaleAmount at 0, both this and the formula in the loop give a time scale of 1.
        Time.timeScale = 1 - timeScaleAmount;
        // Advances 1.5 per second, so a full roll takes about 0.67 s. It ends early on landing
        // once timer passes 0.1, or when the game leaves PLAYING.
        while(timer < 1 && (!board.grounded || timer < 0.1f) && Game.instance.state == Game.State.PLAYING)
        {
            Time.timeScale = 1 - timeScaleAmount + timer * timeScaleAmount;

            timer = Mathf.Clamp01(timer + Time.deltaTime * 1.5f);
            float t = EasingCurves.easeInOutCubic(0, 1, timer);

            // The push and turn fade from full strength to zero as t rises.
            steering.TrickMove(direction * (1 - t), rotationDirection * (1 - t));
            transform.localRotation = Quaternion.Euler(0, 0, t * targetAngle) * defaultRotation;

            yield return null;
        }
        Time.timeScale = 1;
        transform.localRotation = defaultRotation;
    }

    IEnumerator Flip(SwipeRecognition.SwipeGesture swipeGesture)
    {
        Vector3 defaultEulerAngles = defaultRotation.eulerAngles;
        float angle = defaultEulerAngles.y;
        float rotationSpeed = 1;
        while(!board.grounded && Game.instance.state == Game.State.PLAYING)
        {
            angle += rotationSpeed * 3000 * Time.deltaTime;
            // Spin speed decays each frame while airborne.
            rotationSpeed *= 1 - Time.deltaTime;
            transform.localEulerAngles = new Vector3(defaultRotation.eulerAngles.x, angle, defaultRotation.eulerAngles.z);
            yield return null;
        }
        // Snaps to the nearest odd multiple of 90, e.g. 400 gives round(2.72) = 3, so 3 × 180 - 90
        // = 450.
        angle = Mathf.Round((0.5f + (angle / 180f))) * 180f - 90;

        // The snapped angle becomes the new rest rotation for later tricks.
        defaultRotation = Quaternion.Euler(defaultRotation.eulerAngles.x, angle, defaultRotation.eulerAngles.z);
        transform.localRotation = defaultRotation;
    }

    IEnumerator BoostUp()
    {
        float timer = 0;

        yield return new WaitForSeconds(0.4f);
        while(timer < 1 && (!board.grounded || timer < 0.1f) && Game.instance.state == Game.State.PLAYING)
        {
            timer = Mathf.Clamp01(timer + Time.deltaTime * 3);
            float t = EasingCurves.easeInOutCubic(0, 1, timer);

            // After a 0.4 s wait, the upward boost falls from 30 to 0 over about a third of a
            // second.
            board.TrickBoostUp((1 - t) * 30);
            yield return null;
        }
    }

    IEnumerator BoostForward()
    {
        yield return new WaitForSeconds(0.20f);
        // A single forward boost, 0.2 s after the routine starts.
        steering.TrickBoost();
    }

    void OnDisable()
    {
        Board.OnJump -= OnJump;
    }

}
