/*
 * Counts down from the time Start ran. The display holds at 30 for the first second, then runs to
 * zero over 30 seconds as two whole digits and two hundredths. Two bars mirror the remaining
 * fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrailerCounter : MonoBehaviour
{
    public Text energyText;
    public RectTransform energyEmptyRect;
    public RectTransform energyFullRect;
    private float startTime = -1f;
    private float fullEnergy = 30f;

    void Start()
    {
        startTime = Time.time;
    }

    void Update()
    {
        // 31 minus elapsed, clamped: at 0.5 s it shows 30, at 11 s it shows 20.
        float e = (fullEnergy + 1f) - (Time.time - startTime);
        e = Mathf.Clamp(e, 0, fullEnergy);
        UpdateUI(e);
    }
    void UpdateUI(float e)
    {
        int full = Mathf.FloorToInt(e);
        int decimals = Mathf.RoundToInt(Mathf.Repeat(e, 1f) * 100f);
        // Rounding a fraction of 0.995 or more gives 100, which would print three digits; it is
        // shown as 00 and carried into the whole part instead.
        if (decimals == 100)
        {
            decimals = 0;
            full++;
        }
        energyText.text = full.ToString("D2") + "." + decimals.ToString("D2");

        float f = Mathf.Clamp(e, 0, fullEnergy);
        // The bars scale on x in complementary fractions: 20 remaining gives the full bar 0.667
        // and the empty bar 0.333. The full bar copies y and z from the empty bar.
        energyEmptyRect.localScale = new Vector3(1f - (f / fullEnergy), energyEmptyRect.localScale.y, energyEmptyRect.localScale.z);
        energyFullRect.localScale = new Vector3(f / fullEnergy, energyEmptyRect.localScale.y, energyEmptyRect.localScale.z);
    }
}
