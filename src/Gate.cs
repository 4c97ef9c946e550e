/*
 * Keeps a gate seated on the ground and turned away from the camera, fades its looping sound in
 * and out by camera distance, and grants energy when the gate is passed unless the board rebounds
 * first. Start subscribes to the scene, settings, pause and reset events, and loading the scene
 * named Main runs Init, which starts the periodic distance check. Pass subscribes to the board's
 * rebound event and starts a delayed disable. A rebound cancels that disable through the shared
 * cancelPass flag. The audio source is fetched by whichever handler needs it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MEC;

public class Gate : MonoBehaviour
{
    public Transform[] gateTransforms;
    public Transform[] gateShadowTransforms;
    public GameObject triggerObject;

    bool sfxOn = true;
    AudioSource audioSource;

    /// <summary>
    /// Seconds between distance checks, and also the upper bound of the random start delay.
    /// </summary>
    float checkInterval = 1f;
    const float defaultAudioVolume = 0.12f;

    Transform cameraTransform;

    CoroutineHandle rotateRoutine;

    bool subscribedToReboundEvent = false;

    /// <summary>
    /// Set by a rebound; DisableDelayed polls it to abandon a pending pass.
    /// </summary>
    bool cancelPass = false;

    void Start()
    {
        // Gates only start working when the scene named Main loads, not when they are created.
        SceneManager.sceneLoaded += SceneLoaded;
        Settings.OnUpdateSettings += OnUpdateSettings;
        Game.OnPause += OnPause;
        Game.OnReset += OnReset;

        // Applies the current SFX setting once, before any settings event fires.
        OnUpdateSettings();
    }

    void Init()
    {
        audioSource = GetComponent<AudioSource>();
        // Sound starts disabled and is enabled only by a fade-in from the distance check.
        audioSource.enabled = false;
        Timing.RunCoroutine(RotateRoutine());

    }

    void OnUpdateSettings()
    {
        sfxOn = Settings.GetSFXOn();
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        audioSource.mute = sfxOn ? false : true;
    }

    void OnPause(bool paused)
    {
        // While paused the gate is always muted; otherwise the mute state follows the SFX setting.
        // This does nothing until an audio source has been found.
        if (audioSource != null)
            audioSource.mute = paused ? true : sfxOn ? false : true;
    }

    void OnReset(bool forcePosition)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        // A reset silences the gate and re-seats it; the next distance check fades the sound back
        // in if the camera is near.
        audioSource.enabled = false;
        UpdateRotationAnPosition();
    }

    void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.name == "Main")
        {
            Init();
        }
    }

    IEnumerator<float> RotateRoutine()
    {
        // A random delay of 0.01 to 1.01 seconds offsets each gate's checks from the others; the
        // camera is fetched only after it.
        yield return Timing.WaitForSeconds(0.01f + (checkInterval * Random.value));
        cameraTransform = Camera.main.transform;

        for (; ; )
        {
            float sqrDistanceToCamera = Vector3.SqrMagnitude(cameraTransform.position - transform.position);
            // Squared distances are compared, so 300 units is 90000. The enabled flag keeps a fade
            // from being restarted on every check.
            if (sqrDistanceToCamera < 300f * 300f)
            {
                if (!audioSource.enabled)
                {
                    Timing.RunCoroutine(AudioFadeRoutine(defaultAudioVolume));
                }
            }
            else if (audioSource.enabled)
            {
                Timing.RunCoroutine(AudioFadeRoutine(0f));
            }

            // Only gates between 100 and 400 units from the camera are re-seated; nearer or
            // farther ones keep their pose.
            if (sqrDistanceToCamera > 100f * 100f && sqrDistanceToCamera < 400f * 400f )
            {
                UpdateRotationAnPosition();
            }

            yield return Timing.WaitForSeconds(checkInterval);
        }
    }

    public void Pass()
    {
        // Clears a cancel left by an earlier rebound.
        cancelPass = false;
        // Removed first, so a gate passed again without a rebound still listens only once.
        Board.OnRebound -= OnRebound;
        Board.OnRebound += OnRebound;
        subscribedToReboundEvent = true;
        StartCoroutine(DisableDelayed());
    }

    IEnumerator DisableDelayed()
    {
        // Waits three frames and checks for a rebound on each one, so a rebound just after the
        // pass cancels it before energy is awarded.
        for (int i = 0; i < 3; i++)
        {
            if (cancelPass)
            {
                yield break;
            }
            yield return 0;
        }
        if (cancelPass)
        {
            yield break;
        }

        Energy.instance.PassGate();

        // Hiding the trigger blocks a second pass; the sound fades out two seconds later.
        triggerObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        StartCoroutine(AudioFadeRoutine(0f));
    }

    void OnRebound(Vector3 v)
    {
        cancelPass = true;
        // Unsubscribes only if Pass subscribed, then clears the flag so OnDestroy does not
        // unsubscribe again.
        if (subscribedToReboundEvent)
        {
            Board.OnRebound -= OnRebound;
        }
        subscribedToReboundEvent = false;
    }

    IEnumerator<float> AudioFadeRoutine(float targetVolume)
    {
        float lf = 0;
        // The fade starts from the current volume, so it carries on from wherever an earlier fade
        // left off.
        float originVolume = audioSource.volume;

        if (targetVolume > 0)
        {
            audioSource.pitch = Random.RandomRange(0.5f, 1.5f);
        }

        if (targetVolume > 0)
        {
            audioSource.enabled = true;
        }

        if (targetVolume > 0 && !(audioSource.isPlaying))
        {
            audioSource.Play();
        }

        while (lf < 1f)
        {
            // The blend advances 0.5 per second, so a fade takes about two seconds; after one
            // second lf is 0.5 and the volume sits halfway between start and target.
            lf = Mathf.Clamp01(lf + Time.deltaTime * 0.5f);
            audioSource.volume = ((1f - lf)) * originVolume + (lf * targetVolume);
            yield return 0f;
        }
        // Only a fade to exactly zero stops and disables the source, which lets the distance check
        // fade it in again later.
        if (targetVolume == 0f)
        {
            audioSource.Stop();
            audioSource.enabled = false;
        }
    }

    void UpdateRotationAnPosition()
    {
        Vector3 camToMe = Camera.main.transform.position - transform.position;
        // Flattened so the gate turns only about the vertical axis.
        camToMe.y = 0;
        transform.forward = -camToMe;

        float averageHeight = 0f;
        for (int i = 0; i < gateTransforms.Length; i++)
        {
            RaycastHit hit;
            // Each post moves to the returned ground hit, and its shadow sits 0.1 units out along
            // the surface normal.
            World.PositionToGroundBrightness(gateTransforms[i].position, out hit);
            gateTransforms[i].position = hit.point;
            averageHeight += gateTransforms[i].position.y;
            gateShadowTransforms[i].position = hit.point + (hit.normal * 0.1f);
            
            gateShadowTransforms[i].rotation = Quaternion.LookRotation(hit.normal, gateTransforms[i].right);
        }

        // If the shadows at both ends differ in height by 5 units or more, the gate is hidden. For
        // example, y 10 and y 16 differ by 6, so the gate is hidden. This needs at least two
        // shadow transforms.
        if ( Mathf.Abs(gateShadowTransforms[0].position.y - gateShadowTransforms[1].position.y) < 5f)
        {
            gameObject.SetActive(true);
            averageHeight /= gateTransforms.Length;
            // The trigger is lifted to the average post height.
            triggerObject.transform.position = new Vector3(triggerObject.transform.position.x, averageHeight, triggerObject.transform.position.z);
            triggerObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Removes every subscription Start made, plus the rebound one if it is still held.
    /// </summary>
    void OnDestroy()
    {
        Game.OnPause -= OnPause;
        Game.OnReset -= OnReset;
        SceneManager.sceneLoaded -= SceneLoaded;
        Settings.OnUpdateSettings -= OnUpdateSettings;
        if (subscribedToReboundEvent)
        {
            Board.OnRebound -= OnRebound;
        }
    }
}
