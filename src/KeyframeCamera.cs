/*
 * Stores settings for one camera keyframe and has no behaviour of its own; other code must read
 * its timing, easing, fog and field-of-view values.
 */
using UnityEngine;

public class KeyframeCamera : MonoBehaviour
{
    public enum EaseType
    {
        EASE_IN,
        EASE_IN_OUT,
        EASE_OUT,
        NONE
    }


    public int index;
    public float waitAtStart = 0;
    public EaseType easeType = EaseType.EASE_IN_OUT;
    public float speedMuliplierToNext = 0.1f;
    public float rotationDelay = 1f;
    public float targetFogAmount = CameraController.DEFAULT_FOG;
    public float targetFieldOfViewMultiplier = 1f;
}
