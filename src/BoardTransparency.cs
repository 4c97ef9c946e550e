/*
 * Drives shader parameters on the board's three materials each frame. A solar rotation advances
 * with forward speed while playing. A brightness is eased toward the terrain brightness, and a
 * fade dims the board while airborne. The second material's alpha comes from energy and boost. It
 * reads Board and Steering state without changing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardTransparency : MonoBehaviour
{
    private Material[] boardMaterials;
    private Board board;
    public Color defaultColor;
    Steering steering;
    float fade = 1f;
    float brightness = 1f;
    float solarRotation;

    void Start()
    {
        board = GetComponentInParent<Board>();
        steering = FindObjectOfType<Steering>();
        // Update writes to indices 0 to 2, so the renderer needs at least three materials.
        boardMaterials = GetComponent<Renderer>().materials;
    }
    IEnumerator GameOverRoutine()
    {
        // Fades the second material's colour to black at 8 per second, about an eighth of a
        // second.
        float fade = 1f;
        while (fade > 0f)
        {
            fade -= Time.deltaTime * 8f;
            float brightness = fade * 1f;
            Color fadeColor = new Color(brightness, brightness, brightness, 1f);
            boardMaterials[1].color = fadeColor;
            yield return 0;
        }
    }
    void Update()
    {
        if (Game.instance.state == Game.State.PLAYING)
        {
            solarRotation += steering.speed * 0.001f;
        }
        boardMaterials[1].SetFloat("_SolarRotation", solarRotation);

        // Any terrain brightness of -1 or more gives full brightness, and airborne always targets
        // 1. The value eases at rate 2 per second.
        float targetBrightness = Mathf.Clamp01(board.terrainBrightness + 2f);
        if (!board.grounded)
        {
            targetBrightness = 1f;
        }
        float f = 2f;
        brightness = (1f - Time.deltaTime * f) * brightness + Time.deltaTime * f * targetBrightness;
        boardMaterials[0].SetFloat("_Brightness", brightness);
        boardMaterials[1].SetFloat("_Brightness", brightness);
        boardMaterials[2].SetFloat("_Brightness", brightness);
        if (Game.instance.state == Game.State.GAME_OVER)
        {
            return;
        }
        if (Game.instance.state == Game.State.PLAYING)
        {
            if (board.grounded)
            {
                fade = 1f;
            }
            else
            {

                // Airborne fade drops by 0.5 per second to a floor of 0.5 and returns to 1 on
                // landing.
                fade = Mathf.Clamp(fade - Time.deltaTime * 0.5f, 0.5f, 1f);
            }
        }
        else
        {
            fade = 1f;
        }

        foreach (Material mat in boardMaterials)
        {
            mat.SetFloat("_Fade", fade);
        }
        // Energy of 16.5 out of 99 already gives full alpha; each unit of boost magnitude adds
        // 0.2.
        float e = Mathf.Clamp01(6f * Energy.instance.energy / 99f);
        e = Mathf.Clamp01(e + steering.speedBoostMagnitude * 0.2f);
        boardMaterials[1].color = new Color(1f, 1f, 1f, e);
    }
}
