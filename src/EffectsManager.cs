/*
 * Awake stores itself in the static instance; SetContrast writes to the SuperFX component on the
 * main camera.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    public static EffectsManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SetContrast(float contrast)
    {
        Camera.main.GetComponent<SuperFX>().Contrast = contrast;
    }
}
