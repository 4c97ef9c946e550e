using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recognises a swipe from the pointer's travel over the last few frames before it is read, so the
/// release that makes a jump can carry a sideways swipe.
/// </summary>
public class SwipeRecognition : MonoBehaviour
{
    public enum SwipeGesture { NONE, LEFT, RIGHT }

    /// <summary>
    /// Frames of travel that make up a swipe, about a sixth of a second.
    /// </summary>
    const int SWIPE_FRAMES = 10;
    /// <summary>
    /// Horizontal travel, as a share of the screen width, that counts as a swipe.
    /// </summary>
    const float MIN_SWIPE = 0.1f;

    readonly Queue<Vector3> recentPositions = new Queue<Vector3>();

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) recentPositions.Clear();
        if (!Input.GetMouseButton(0)) return;
        recentPositions.Enqueue(Input.mousePosition);
        while (recentPositions.Count > SWIPE_FRAMES) recentPositions.Dequeue();
    }

    public SwipeGesture GetSwipeGesture()
    {
        if (recentPositions.Count == 0) return SwipeGesture.NONE;
        Vector3 travel = Input.mousePosition - recentPositions.Peek();
        if (Mathf.Abs(travel.x) < Screen.width * MIN_SWIPE || Mathf.Abs(travel.x) < Mathf.Abs(travel.y))
        {
            return SwipeGesture.NONE;
        }
        return travel.x > 0 ? SwipeGesture.RIGHT : SwipeGesture.LEFT;
    }
}
