/*
 * Tints a rock by the ground beneath it. Once the Main scene loads, a periodic check reads the
 * world's normal x at the rock's position and applies one of ten shared grey property blocks to
 * all of the rock's renderers. The blocks are static and built by the first rock to initialize, so
 * every rock uses the same set. A re-tint happens only when the rock has moved, and the first wait
 * is randomized so rocks' checks fall at different times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MEC;

public class Rock : MonoBehaviour
{
    Transform shadowTransform;
    Renderer[] renderers;

    static MaterialPropertyBlock[] mpb;
    string baseName;
    bool init= false;

    int materialPropertyBlockIndex;

    CoroutineHandle checkPositionRoutine;

    float checkInterval = 2f;
    /// <summary>
    /// A far-off start value, so the first check always counts as a move.
    /// </summary>
    Vector3 lastPosition = new Vector3(9999f, 9999f, 9999f);

    void Start()
    {
        SceneManager.sceneLoaded += SceneLoaded;
    }

    void Init()
    {
        baseName = gameObject.name;

        renderers = GetComponentsInChildren<Renderer>();
        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock[10];
            for (int i = 0; i < mpb.Length; i++)
            {
                mpb[i] = new MaterialPropertyBlock();
                // Greys run from 0.5 for index 0 up to 0.95 for index 9.
                float s = 0.5f + (i * 0.5f / mpb.Length);
                mpb[i].SetColor("_Color", new Color(s, s, s, 1f));
            }
        }
        checkPositionRoutine = Timing.RunCoroutine(CheckPosition());
    }

    void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.name == "Main")
        {
            Init();
        }
    }

    IEnumerator<float> CheckPosition()
    {
        yield return 0f;
        for (; ; )
        {
            // Only moves of more than about 0.32 units, a squared distance of 0.1, cause a
            // re-tint.
            if (Vector3.SqrMagnitude(lastPosition - transform.position) > 0.1f)
            {
                lastPosition = transform.position;
                // Maps normal x from -0.5 to 0.5 onto 0 to 10, then clamps to 9; for example, 0.2
                // gives round(7), which is index 7.
                materialPropertyBlockIndex = Mathf.RoundToInt((World.instance.GetNormalXAt(transform.position) + 0.5f) * 10f);
                materialPropertyBlockIndex = Mathf.Clamp(materialPropertyBlockIndex, 0, mpb.Length - 1);
                // The object name records the chosen index and the block count.
                gameObject.name = baseName + materialPropertyBlockIndex + "   " + mpb.Length;
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].SetPropertyBlock(mpb[materialPropertyBlockIndex]);
                }
            }
            // After a first random wait of up to 2 seconds, checks run every 2 seconds.
            if (!init)
            {
                yield return Timing.WaitForSeconds(checkInterval * Random.value);
                init = true;
            }
            else
            {
                yield return Timing.WaitForSeconds(checkInterval);
            }
        }
    }

    void OnDestroy()
    {
        // Kills only this rock's check; other rocks and gates keep theirs.
        Timing.KillCoroutines(checkPositionRoutine);
        SceneManager.sceneLoaded -= SceneLoaded;
    }
}
