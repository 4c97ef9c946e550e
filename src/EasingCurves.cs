/*
 * Each function turns end into the span end - start and adds start to a share of that span, which
 * rises from 0 at value 0 to 1 at value 1. The in-out functions double value and join an easing-in
 * first half to a mirrored second half. No function clamps value.
 */
using UnityEngine;

/// <summary>
/// Easing functions from start to end as value goes from 0 to 1.
/// </summary>
public static class EasingCurves
{
    public static float easeInOutQuad(float start, float end, float value)
    {
        // For start 0, end 10 and value 0.25, value becomes 0.5, which is below 1, so the result
        // is 10 * 0.5 * 0.25 * 2 = 1.25.
        value /= 0.5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value + start;
        value--;
        // At value 1, value is 1 again here, and the result is -span * 0.5 * (-2) + start, which
        // is end.
        return -end * 0.5f * (value * (value - 2) - 1) + start;
    }

    public static float easeOutQuad(float start, float end, float value)
    {
        end -= start;
        return -end * value * (value - 2) + start;
    }

    public static float easeInCubic(float start, float end, float value)
    {
        end -= start;
        return end * value * value * value + start;
    }

    public static float easeOutCubic(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * (value * value * value + 1) + start;
    }

    public static float easeInOutCubic(float start, float end, float value)
    {
        value /= 0.5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value * value + start;
        value -= 2;
        return end * 0.5f * (value * value * value + 2) + start;
    }

    public static float easeInQuart(float start, float end, float value)
    {
        end -= start;
        return end * value * value * value * value + start;
    }

    public static float easeOutQuart(float start, float end, float value)
    {
        value--;
        end -= start;
        return -end * (value * value * value * value - 1) + start;
    }

    public static float easeOutQuint(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * (value * value * value * value * value + 1) + start;
    }

    public static float easeInOutQuint(float start, float end, float value)
    {
        value /= 0.5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value * value * value * value + start;
        value -= 2;
        return end * 0.5f * (value * value * value * value * value + 2) + start;
    }

    public static float easeInOutCirc(float start, float end, float value)
    {
        value /= 0.5f;
        end -= start;
        // Both halves give the midpoint at value 0.5. Outside 0..1 the square root's argument
        // turns negative and the result is NaN.
        if (value < 1) return -end * 0.5f * (Mathf.Sqrt(1 - value * value) - 1) + start;
        value -= 2;
        return end * 0.5f * (Mathf.Sqrt(1 - value * value) + 1) + start;
    }
}
