/*
 * Runs the game camera. While playing, it follows the board from behind and above; on game events
 * it runs coroutine pans that take over the camera's transform, culling mask, fog or field of view
 * until they finish. Start collects scene references and subscribes to Controls and Game events.
 * Each handler starts a coroutine, and most also call Game.instance.StartCameraPan, with the
 * coroutine calling EndCameraPan when it is done. Update applies the follow view only in PLAYING
 * and a fixed hover in PAUSED or AT_FLAG. When the static cinematic flag is set, it takes a
 * separate path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : CameraBase {

    public static float DEFAULT_FOG = 0.0018f;

    [SerializeField]
    Transform boardTransform;

    [SerializeField]
    Transform steeringTransform;

    [SerializeField]
    Controls controls;

    Vector3 defaultOffset;
    Board board;
    Energy energy;
    Steering steering;

    public Material[] skyBoxMaterials;
    List<KeyframeCamera> cameraKey;
    public static bool cinematicCamera;
    Canvas canvas;
    bool touching;
    Vector3 screenShake;
    float followAmount;
    float cinematicUp = 1.0f;
    /// <summary>
    /// State 3 rides along with the board, 4 drifts while looking at the earth, and 1 and 2 pick
    /// how SetCinematicCamera places the camera. SetCinematicState(0) clears the flag but leaves
    /// this value as it was.
    /// </summary>
    static int cinematicState = -1;
    float flagFocusHeight = 3f;
    
    Vector3 velocity;
    Vector3 cinematicVelocity;
    /// <summary>
    /// Seconds spent airborne, capped at 1. It is reset to 0 whenever the board is grounded.
    /// </summary>
    float notGroundedUpOffset;

    /// <summary>
    /// Yaw-only rotation saved on entering the menu and returned to on leaving it.
    /// </summary>
    Quaternion beforeMenuRotation;

    protected override void Start () {
        base.Start();

        // Unity expects one entry per layer (32). A zero entry uses the far clip plane, so only
        // layer 10 and the flag, rock and gate layers get shorter cull distances.
        float[] layerGroupDistances = new float[32];
        layerGroupDistances[10] = 250;
        layerGroupDistances[World.FLAG_LAYER] = 400;
        layerGroupDistances[World.ROCK_LAYER] = 200;
        layerGroupDistances[World.GATE_LAYER] = 300;
        camera.layerCullDistances = layerGroupDistances;
        controls = Object.FindObjectOfType<Controls>();
        energy = Object.FindObjectOfType<Energy>();
        steering = Object.FindObjectOfType<Steering>();
        steeringTransform = steering.transform;
        board = Object.FindObjectOfType<Board>();
        boardTransform = board.transform;
        defaultOffset = boardTransform.InverseTransformPoint(transform.position);

        Controls.OnStartTouch += OnStartTouch;
        Controls.OnEndTouch += OnEndTouch;

        Game.OnReset += OnReset;
        Game.OnGameOver += OnGameOver;
        Game.OnPause += OnPause;
        Game.OnArrive += OnArrive;
        Game.OnToggleMenu += OnToggleMenu;
        Game.OnToggleSettings += OnToggleSettings;
        Game.OnCompleteLevel += OnCompleteLevel;

        KeyframeCamera[] cameras = Object.FindObjectsOfType<KeyframeCamera>();

        //Fog for inital pan so you don't see sky shader
        Shader.SetGlobalFloat("_FogDistance", DEFAULT_FOG);

        // With no KeyframeCamera in the scene, the short flag pan runs instead of the keyframed
        // intro, and cameraKey stays unassigned.
        if(cameras.Length == 0) {
            StartCoroutine(StartPan());
            return;
        }
        
        cameraKey = new List<KeyframeCamera>(cameras);
        // Sorting by index fixes the order in which FirstLevelPan visits the keys, independent of
        // the order they are found in.
        cameraKey.Sort((KeyframeCamera c1, KeyframeCamera c2) => { return c1.index.CompareTo(c2.index); });

        StartCoroutine(FirstLevelPan());
    }
    
    void OnCompleteLevel(Flag flag, bool unlockNewArea) {
        StartCoroutine(CompleteLevelPan(flag, unlockNewArea));
        Game.instance.StartCameraPan(true);
    }
    
    /// <summary>
    /// A pitch of -90 degrees points the camera straight up.
    /// </summary>
    void OnShowMoonOnly(bool withPan) {
        transform.rotation = Quaternion.Euler(-90, 0, 0);
    }
    
    void OnToggleMenu(bool menuOn) {
        if(menuOn) {
            StartCoroutine(MenuPan(true));
        } else {
            StartCoroutine(MenuPan(false));
        }
        Game.instance.StartCameraPan(false);
    }
    
    void OnToggleSettings(bool settingsOn) {
        if(settingsOn) {
            StartCoroutine(SettingsPan(true, 0));
        } else {
            StartCoroutine(SettingsPan(false, 0));
        }
        Game.instance.StartCameraPan(false);
    }
    
    public void DoLevelLoadPan() {
        Game.instance.StartCameraPan(false);
        // The moon UI slides in after a delay of a third of a second.
        StartCoroutine(SettingsPan(true, 0.3333f));
    }
    
    void OnArrive(Flag flag, bool isNewFlag) {
        Game.instance.StartCameraPan(true);
        Transform t = flag.GetComponent<Flag>().flagTransform;
        StartCoroutine(ArriveAtFlagPan(t));
    }

    void OnPause(bool paused) {
        if(paused) {
            StartCoroutine(StartPausePan());
        } else {
            StartCoroutine(EndPausePan());
        }
        Game.instance.StartCameraPan(false);
    }

    void OnEndTouch() {
        touching = false;
    }

    void OnStartTouch() {
        touching = true;
    }

    void Update () {

        UpdateFOV(false);

        //Cinematic camera
        if(cinematicCamera) {
            if(cinematicState == 3) { //Dont move, snowboard comes to you
                // The offset is 0.5 up, 1 back and 0.3 right in the board's frame, with the
                // board's rotation copied, so the camera is carried along with the board.
                transform.position = boardTransform.position + boardTransform.up * 0.5f - boardTransform.forward * 1.0f + boardTransform.right * 0.3f;
                transform.rotation = boardTransform.rotation;
            } else {
                // The camera drifts at half of cinematicVelocity per second: it is snapped to the
                // ground, then lifted by cinematicUp.
                transform.position = World.instance.GetGroundAt(transform.position + cinematicVelocity * Time.deltaTime * 0.5f);
                transform.position += Vector3.up * cinematicUp;
                if (cinematicState == 4) {
                    Transform earthTransform = Object.FindObjectOfType<SkyHandler>().earthTransform;
                    transform.LookAt(earthTransform);
                }
            }
            // Returning here skips the normal follow and pause logic entirely.
            return;
        }

        Quaternion defaultRotation;


        if(Game.instance.state == Game.State.PLAYING) {
            transform.position = GetDefaultPosition();

            defaultRotation = GetDefaultRotation();
            // A factor of deltaTime * 20 is about 0.33 at 60 fps, so each frame closes roughly a
            // third of the remaining rotation gap.
            transform.rotation = Quaternion.Slerp(transform.rotation, defaultRotation, Time.deltaTime * 20f);
            
            Vector3 groundPosition = World.instance.GetGroundAt(transform.position);
            // Keeps the camera at least 0.3 above the ground at its own x and z.
            transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y, groundPosition.y + 0.3f), transform.position.z);
        } else if(Game.instance.state == Game.State.PAUSED || Game.instance.state == Game.State.AT_FLAG) {
            transform.position = GetPausedPosition();
            transform.forward = steeringTransform.forward;
        }
        

    }
    
    public void SetCinematicState(int s) {
        // Only a nonzero s changes cinematicState, so turning cinematic mode off keeps the last
        // state.
        if(s == 0) { cinematicCamera = false; } else { cinematicState = s; cinematicCamera = true; }
        // The canvas is looked up on first use and hidden for as long as cinematic mode is on.
        if(canvas == null) {
            canvas = Object.FindObjectOfType<Canvas>();
        }
        canvas.enabled = !cinematicCamera;
        UpdateFOV(true);
    }
    
    public void SetCinematicCamera() {
        // Drops the camera on the ground 20 units ahead of the board, shifts it up to 20 units
        // sideways, and picks a random horizontal unit drift direction.
        transform.position = World.instance.GetGroundAt(boardTransform.position + boardTransform.forward * 20f);
        transform.position += Random.RandomRange(-20f, 20f) * boardTransform.right;
        cinematicVelocity = Random.onUnitSphere;
        cinematicVelocity.y = 0;
        cinematicVelocity = cinematicVelocity.normalized;
        // States other than 1 and 2 keep whatever cinematicUp was set before.
        if (cinematicState == 1) {
            cinematicUp = Random.RandomRange(1.5f, 10.0f);
            transform.LookAt(boardTransform.position + boardTransform.forward * 16f);
        } else if (cinematicState == 2) {
            Vector3 rot = Random.onUnitSphere;
            rot.y = 0;
            transform.rotation = Quaternion.LookRotation(Vector3.down, rot);
            cinematicUp = 10;
        }
        UpdateFOV(true);
        // Height is added after aiming, so state 1 aims from ground level.
        transform.position += Vector3.up * cinematicUp;
    }

    IEnumerator StartPan () {
        Game.instance.StartCameraPan(true);

        float t = 0f;

        // The flare is turned off for the pan and turned back on one frame after EndCameraPan.
        camera.GetComponent<FlareLayer>().enabled = false;

        Transform flagTransform = World.instance.lastFlag.transform;
        Transform flagChildTransform = flagTransform.GetComponent<Flag>().flagTransform;
        // The start lies 10 units along the offset direction and 20 units up. The target lies 3
        // units from the flag along its negative up axis, raised by flagFocusHeight.
        Vector3 startPosition = flagTransform.position + LookAtFlagOffset(flagChildTransform).normalized * 10f + Vector3.up * 20f;
        Vector3 targetPosition = flagTransform.position + Vector3.up * flagFocusHeight+ LookAtFlagOffset(flagChildTransform);

        while(t < 1f) {

            // Holding LeftShift jumps straight to the end of the pan.
            if(Input.GetKey(KeyCode.LeftShift)) { t = 1f; }

            // A rate of 0.3 per second makes the move last about 3.3 seconds.
            t = Mathf.Clamp01(t + Time.deltaTime * 0.3f);
            float pos = EasingCurves.easeOutCubic(0f, 1f, t);
            Vector3 pan = (1 - pos) * startPosition + pos * targetPosition;
            transform.position = pan;
            
            transform.position += GoProShake();

            Quaternion targetRotation = LookAtFlagRotation(flagChildTransform);
            // Turning toward the flag only starts once pos passes 0.5; for example, pos 0.75 gives
            // an input of 0.5. Before that, the camera faces the target position.
            float rot = EasingCurves.easeInOutCubic(0f, 1f, Mathf.Clamp01(pos * 2f - 1f));
            
            transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(targetPosition - transform.position), targetRotation, rot);

            yield return 0;
        }

        yield return new WaitForSeconds(1f);
        Game.instance.EndCameraPan();
        
        yield return 0;
        
        camera.GetComponent<FlareLayer>().enabled = true;
        
    }

    IEnumerator FirstLevelPan() {

        Game.instance.StartCameraPan(true);

        //Set proper far clip plane during level pan
        float saveFarClipPlane = camera.farClipPlane;
        // The far plane is raised for the whole intro and restored once it ends.
        camera.farClipPlane = 500000f;
        float defaultFOV = camera.fieldOfView;

        GetComponent<FlareLayer>().enabled = false;

        MoonIntro moonIntro = Object.FindObjectOfType<MoonIntro>();
        Material moonIntroMaterial = moonIntro.GetComponent<Renderer>().material;
        Material skyMaterial = moonIntro.fadeSky;

        GameObject earthObject = GameObject.FindGameObjectWithTag("Earth");
        // The earth is hidden during the intro and shown again at the end.
        earthObject.SetActive(false);

        //Initial fog is off for pan so we don't see sky shader
        transform.position = cameraKey[0].transform.position;
        transform.rotation = cameraKey[0].transform.rotation;
        Shader.SetGlobalFloat("_FogDistance", cameraKey[0].targetFogAmount);

        // Each pair of neighbouring keys forms one segment. The last key serves only as a
        // destination and as the source of the final wait.
        for (int k = 0; k < cameraKey.Count - 1; ++k) {
            //Wait at start
            float startTime = Time.time;
            while (Time.time - startTime < cameraKey[k].waitAtStart) {
                transform.position += GoProShake() * 0.005f;
                yield return 0;
            }
            
            float t = 0f;
            while(t < 1f) {
                // LeftShift restores the default fog and ends only the current segment. Later
                // segments still run their waits and moves.
                if (Input.GetKey(KeyCode.LeftShift)) { Shader.SetGlobalFloat("_FogDistance", DEFAULT_FOG); break; }

                // With speedMuliplierToNext = 0.5, a segment lasts 2 seconds.
                t = Mathf.Clamp01(t + Time.deltaTime * cameraKey[k].speedMuliplierToNext);
                float pos = t;
                // The rotation lags the position by rotationDelay d: rot = t*d - d + 1. With d =
                // 2, rot is 0 until t = 0.5, 0.5 at t = 0.75, and 1 at t = 1. With d = 1, rot
                // equals t.
                float rot = Mathf.Clamp01(t * cameraKey[k + 1].rotationDelay - cameraKey[k + 1].rotationDelay + 1f);
                // The destination key's easeType picks the cubic curve for both position and
                // rotation; any other type stays linear.
                if (cameraKey[k + 1].easeType == KeyframeCamera.EaseType.EASE_IN) {
                    pos = EasingCurves.easeInCubic(0f, 1f, t);
                    rot = EasingCurves.easeInCubic(0f, 1f, rot);
                } else if (cameraKey[k + 1].easeType == KeyframeCamera.EaseType.EASE_IN_OUT) {
                    pos = EasingCurves.easeInOutCubic(0f, 1f, t);
                    rot = EasingCurves.easeInOutCubic(0f, 1f, rot);
                } else if (cameraKey[k + 1].easeType == KeyframeCamera.EaseType.EASE_OUT) {
                    pos = EasingCurves.easeOutCubic(0f, 1f, t);
                    rot = EasingCurves.easeOutCubic(0f, 1f, rot);
                }

                // The moon stays fully visible until pos reaches 0.75, then fades to 0 by pos of
                // about 0.917.
                float moonFade = 1f - Mathf.Clamp01(pos  * 6f - 4.5f);
                moonIntroMaterial.SetFloat("_Fade", moonFade);

                // The sky fades from 1 to 0 over the first half of each segment, and the moon's
                // fog alpha follows at half strength.
                float skyFade = 1f - Mathf.Clamp01(pos * 2f);
                skyMaterial.SetFloat("_Fade", skyFade);

                Color moonIntroColor = moonIntroMaterial.GetColor("_FogColor");
                moonIntroColor.a = skyFade * 0.5f;
                moonIntroMaterial.SetColor("_FogColor", moonIntroColor);

                transform.position = (1 - pos) * cameraKey[k].transform.position + pos * cameraKey[k + 1].transform.position;
                transform.rotation = Quaternion.Slerp(cameraKey[k].transform.rotation, cameraKey[k + 1].transform.rotation, rot);

                float fogAmount = (1 - pos) * cameraKey[k].targetFogAmount + pos * cameraKey[k + 1].targetFogAmount;
                Shader.SetGlobalFloat("_FogDistance", fogAmount);
                // Key values are multipliers of the field of view saved at the start, blended like
                // position.
                camera.fieldOfView = ((1 - pos) * cameraKey[k].targetFieldOfViewMultiplier + pos * cameraKey[k + 1].targetFieldOfViewMultiplier) * defaultFOV;
                
                RaycastHit hit;
                Ray ray = new Ray(transform.position + Vector3.up * 1000f, Vector3.down);
                // The ray starts 1000 above the camera and is 1000 long, so it reaches terrain
                // down to the camera's height. The camera is then kept at least 10 above any hit.
                if(Physics.Raycast(ray, out hit, 1000f, World.TERRAIN_MASK)) {
                    transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y, hit.point.y + 10), transform.position.z);
                }
                
                transform.position += GoProShake() * 0.005f;

                yield return 0;
            }
        }

        float finalStartTime = Time.time;
        // The last key's waitAtStart acts as a closing hold before the settings are restored.
        while (Time.time - finalStartTime < cameraKey[cameraKey.Count - 1].waitAtStart) {
            transform.position += GoProShake()*0.005f;
            yield return 0;
        }

        Shader.SetGlobalFloat("_FogDistance", DEFAULT_FOG);
        camera.farClipPlane = saveFarClipPlane;
        earthObject.SetActive(true);
        GetComponent<FlareLayer>().enabled = true;

        Game.instance.EndCameraPan();
    }

    //Pan to pause position
    IEnumerator StartPausePan() {

        float t = 0;
        Vector3 origin = transform.position;
        Quaternion originRotation = transform.rotation, targetRotation;

        // Only the steering yaw is kept, so the paused view looks level.
        targetRotation = Quaternion.LookRotation(steeringTransform.forward);

        targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);

        while(t < 1f) {
            
            // A rate of 2 per second makes the pan take half a second.
            t = Mathf.Clamp01(t + Time.deltaTime * 2f);
            float pos = Menu.DefaultEase(t);
            // The paused position is re-read every frame, so the target follows the steering as it
            // moves.
            transform.position = Vector3.Lerp(origin, GetPausedPosition(), pos);

            transform.rotation = Quaternion.Slerp(originRotation, targetRotation, pos);

            yield return 0;
        }

        // The board layer is hidden while paused.
        camera.cullingMask = ~World.BOARD_LAYER_MASK;

        Game.instance.EndCameraPan();
    }

    IEnumerator EndPausePan() {
        float t = 0;
        Vector3 origin = transform.position;
        Quaternion originRotation = transform.rotation, targetRotation;
        
        // The target rotation is computed once, and GetDefaultRotation also resets the field of
        // view.
        targetRotation = GetDefaultRotation();

        // The full mask is restored before panning back, so the board is visible during the
        // return.
        camera.cullingMask = -1;

        while(t < 1f) {

            t = Mathf.Clamp01(t + Time.deltaTime * 2f);
            float pos = Menu.DefaultEase(t);
            transform.position = Vector3.Lerp(origin, GetDefaultPosition(), pos);

            transform.rotation = Quaternion.Slerp(originRotation, targetRotation, pos);
            
            yield return 0;
        }

        Game.instance.EndCameraPan();
    }

    void OnGameOver() {
        StartCoroutine(GameOverPan());
    }

    IEnumerator GameOverPan() {

        float t = 0f;

        Vector3 originPosition = transform.position;
        // A random direction is scaled to a distance between 6 and 20 units.
        Vector3 randomOffset = Random.onUnitSphere * Random.Range(6f, 20f);
        // Making y its absolute value plus 1 always sends the camera upward.
        randomOffset.y = Mathf.Abs(randomOffset.y) + 1f;
        Vector3 targetPosition = transform.position + randomOffset;

        float savedFieldOfView = camera.fieldOfView;

        // A sentinel marking that no terrain hit has been found yet.
        float minY = -999999f;

        while(t < 1f) {
            // The pan lasts 2.5 seconds. The position input is doubled, so movement finishes
            // halfway through while the field of view keeps narrowing.
            t = Mathf.Clamp01(t + Time.deltaTime * 0.4f);
            float pos = EasingCurves.easeInOutQuint(0f, 1f, Mathf.Clamp01(t * 2f));
            transform.position = (1 - pos) * originPosition + pos * targetPosition;
            // The field of view goes linearly from its saved value to 80% of it.
            camera.fieldOfView = (1f - t)*savedFieldOfView + t*savedFieldOfView*0.8f;

            RaycastHit hit;
            Ray ray = new Ray(transform.position + Vector3.up * 1000f, Vector3.down);
            if(Physics.Raycast(ray, out hit, 1000f, World.TERRAIN_MASK)) {
                minY = Mathf.Max(transform.position.y, hit.point.y + 10);
            }

            // After the first hit, the last clamped height is reused even on frames where the ray
            // misses.
            if(minY != -999999f) {
                transform.position = new Vector3(transform.position.x, minY, transform.position.z);
            }

            Quaternion lookRotation = Quaternion.LookRotation(boardTransform.position - transform.position);
            // The camera turns toward the board with smoothing, not with a direct snap.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 10f);
            yield return 0;
        }
        
        camera.fieldOfView = savedFieldOfView;
        Game.instance.GameOverPanFinished();
    }
    
    Vector3 GetPausedPosition() {
        return steeringTransform.position + Vector3.up * 3f;
    }

    Vector3 GetDefaultPosition() {
        if(!board.grounded) {
            // Rises by elapsed time to 1 over one second in the air.
            notGroundedUpOffset = Mathf.Min(notGroundedUpOffset + Time.deltaTime, 1f);
        } else {
            notGroundedUpOffset = 0f;
        }

        // Height above the board starts at 1.3 and drops by 0.02 per unit of speed boost, down to
        // 1.1 at a boost of 10 or more.
        float upFactor = 1.3f - Mathf.Clamp(steering.speedBoostMagnitude * 0.02f, 0f, 0.2f);
        // At a full second airborne this adds 0.2, for a height of up to 1.5.
        upFactor += 0.2f * notGroundedUpOffset * EasingCurves.easeInOutCubic(0f, 1f, notGroundedUpOffset);
        Vector3 forwardOffset = boardTransform.forward * 3.6f;
        Vector3 pos = boardTransform.position + boardTransform.up * upFactor - forwardOffset;

        RaycastHit towardsHit;
        Ray ray = new Ray(pos, Vector3.down);

        // When the camera pitches up (euler x above 180), the ray length and ground clearance grow
        // with the angle; x = 330 gives 30 / 50 = 0.6. Otherwise both are 0.
        float offsetDown = transform.eulerAngles.x > 180f ?
            (360f - transform.eulerAngles.x) / 50f :
            0f;

        if (Physics.Raycast(ray, out towardsHit, offsetDown, World.TERRAIN_MASK)) {
            pos = new Vector3(pos.x, Mathf.Max(pos.y, towardsHit.point.y + offsetDown), pos.z);
        }


        // Screens wider than square lower the camera by up to 0.3; a 16:9 aspect of 1.78 gives
        // about 0.23.
        pos += Vector3.down * Mathf.Clamp01(aspect - 1f) * 0.3f;

        pos += screenShake;

        return pos;
    }

    Quaternion GetDefaultRotation() {
        Vector3 up = Vector3.down * Mathf.Clamp01(aspect - 1f) * 4f;
        // Sets the field of view as a side effect: the base value plus 3 per unit of speed boost.
        camera.fieldOfView = fieldOfView + steering.speedBoostMagnitude * 3.0f;
        Vector3 forward = steeringTransform.forward * 5f;
        // The vertical part of the steering direction is damped to 30%.
        forward.y *= 0.3f;
        float n = 1f;
        // The look target sits 5 units along the steering direction from the board and 1 below it.
        // Wide screens lower it by up to 4 more.
        Vector3 position = boardTransform.position + up + forward * n - Vector3.up + screenShake;
        Quaternion rotation = Quaternion.LookRotation(position - transform.position);
        // The result lies halfway between looking at that target and the board's own rotation.
        return Quaternion.Slerp(rotation, boardTransform.rotation, 0.5f);
    }

    void OnReset(bool forcePosition) {
        EffectsManager.instance.SetContrast(1.0f);
    }

    IEnumerator MenuPan(bool toMenu) {
        float t = 0f;
        
        // The rotation is only saved when entering the menu; leaving reuses the last saved value.
        if(toMenu) { beforeMenuRotation = transform.rotation; }
        beforeMenuRotation.eulerAngles = new Vector3(0f, beforeMenuRotation.eulerAngles.y, 0f);
        // Pitches up to just under 90 degrees, keeping the current yaw.
        Quaternion lookUpRotation = Quaternion.AngleAxis(-89.99f, transform.right) * transform.rotation;
        lookUpRotation.eulerAngles = new Vector3(-89.99f, lookUpRotation.eulerAngles.y, lookUpRotation.eulerAngles.z);

        Quaternion originTargetRotation = toMenu ? lookUpRotation : beforeMenuRotation;
        
        bool cameraCullMaskSwitched = false;

        while(t < 1f) {
            t = Mathf.Clamp01(t + Time.deltaTime * 2f);
            float pos = Menu.DefaultEase(Mathf.Clamp01(t));
            
            Quaternion targetRotation = originTargetRotation;
            // Each frame slerps from the current rotation, so the approach runs ahead of the eased
            // curve and lands exactly on the target when pos reaches 1.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, pos);
            
            // Halfway through, the mask switches once. Entering the menu shows only the moon UI
            // and sky layers; leaving it shows everything.
            if(t > 0.5f && !cameraCullMaskSwitched) {
                camera.cullingMask = toMenu ? World.MOON_UI_LAYER_MAYSK | World.SKY_LAYER_MASK : -1;
                cameraCullMaskSwitched = true;
            }

            yield return 0;
        }

        Game.instance.EndCameraPan();
    }

    IEnumerator SettingsPan(bool toSettings, float delayInSeconds) {
        yield return new WaitForSeconds(delayInSeconds);
        float t = 0f;
        MoonUI moonUI = Object.FindObjectOfType<MoonUI>();
        // The moon UI slides 20 units along the camera's up axis: in from below when opening
        // settings, out downward when closing them.
        Vector3 moonOrigin = toSettings ? moonUI.GetDefaultPosition() - transform.up * 20f : moonUI.GetDefaultPosition();
        Vector3 moonDestination = toSettings ? moonUI.GetDefaultPosition() : moonUI.GetDefaultPosition() - transform.up * 20f;

        while (t < 1f) {
            t = Mathf.Clamp01(t + Time.deltaTime * 2f);
            float pos = Menu.DefaultEase(Mathf.Clamp01(t));
            moonUI.transform.position = (1 - pos) * moonOrigin + pos * moonDestination;
            yield return 0;
        }

        Game.instance.EndCameraPan();
    }

    IEnumerator CompleteLevelPan(Flag flag, bool unlockNewArea) {
        float t = 0f;

        Vector3 originPosition = transform.position;
        Vector3 flagCenter = flag.transform.position + Vector3.up * flagFocusHeight;
        // The orbit begins 2 units behind the camera, flattened to the horizontal plane.
        Vector3 offsetPosition = (-transform.forward).normalized * 2f;
        offsetPosition.y = 0f;

        camera.fieldOfView = fieldOfView;

        while (t < 1f) {
            // The pan lasts 5 seconds. The blend is tripled, so the camera has fully joined the
            // orbit at t = 1/3, about 1.7 seconds in.
            t = Mathf.Clamp01(t + Time.deltaTime * 0.2f);

            float f = EasingCurves.easeOutQuint(0f, 1f, Mathf.Clamp01(t * 3f));

            // Each frame the orbit radius grows by about 50% per second, rises 2 units per second,
            // and turns 50 degrees per second around the vertical.
            offsetPosition = offsetPosition * (1f + Time.deltaTime * 0.5f);
            offsetPosition.y = offsetPosition.y + Time.deltaTime * 2f;
            offsetPosition = Quaternion.Euler(0f, Time.deltaTime * 50f, 0f) * offsetPosition;
            Vector3 targetPosition = flagCenter + offsetPosition;

            transform.position = (1 - f) * originPosition + f * targetPosition;
            transform.position += GoProShake();

            Quaternion lookRotation = Quaternion.LookRotation(flagCenter - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, f);
            yield return 0;
        }
        
        MoonUI moonUI = Object.FindObjectOfType<MoonUI>();
        Menu menu = Object.FindObjectOfType<Menu>();
        menu.SlideToCompletedLevel();

        // Waits for the menu pan to finish before revealing the moon.
        yield return StartCoroutine(MenuPan(true));

        if (unlockNewArea) {

            float targetMoonArea = moonUI.GetSavedMoonArea();
            // The moon area starts one eighteenth below the saved value and grows back to it.
            float currentMoonArea = targetMoonArea - (1f / 18f);

            moonUI.ShowMoon(true);

            moonUI.SetMoonArea(currentMoonArea);

            if(currentMoonArea != targetMoonArea) {

                t = 0f;

                while (t < 1f) {
                    // The growth animation runs for one second.
                    t += Time.deltaTime;
                    float pos = EasingCurves.easeOutQuint(0f, 1f, t);
                    float area = (1f - pos) * currentMoonArea + pos * targetMoonArea;
                    moonUI.SetMoonArea(area);
                    yield return 0;
                }

            }
        }

        moonUI.ShowMoon(true);
        moonUI.UpdateUI();
        // The game is reset before the pan is marked finished, and the field of view is restored
        // last.
        Game.instance.DoReset(true);
        Game.instance.EndCameraPan();
        camera.fieldOfView = fieldOfView;
        Debug.Log("Complete pan finished");
    }

    Vector3 LookAtFlagOffset(Transform flagChildTransform) {
        // Points 3 units along the flag child's negative up axis.
        return (-flagChildTransform.up * 3f + flagChildTransform.right * 0f);
    }

    Quaternion LookAtFlagRotation(Transform flagChildTransform) {
        // Aims 0.7 units along the flag child's negative right axis, raised by flagFocusHeight.
        return Quaternion.LookRotation((flagChildTransform.position - flagChildTransform.right * 0.7f + Vector3.up * flagFocusHeight)
            - transform.position);
    }

    IEnumerator ArriveAtFlagPan(Transform flagChildTransform) {

        float t = 0f;

        Vector3 originPosition = transform.position;
        Vector3 targetPosition = flagChildTransform.position + Vector3.up * flagFocusHeight + LookAtFlagOffset(flagChildTransform);

        while (t < 1f) {
            // A rate of 0.5 per second makes the move take 2 seconds. The rotation blend reaches 1
            // once pos passes 0.5.
            t = Mathf.Clamp01(t + Time.deltaTime * 0.5f);

            float pos = EasingCurves.easeOutQuint(0f, 1f, Mathf.Clamp01(t));
            transform.position = (1 - pos) * originPosition + pos * targetPosition;
            transform.position += GoProShake();

            Quaternion lookRotation = LookAtFlagRotation(flagChildTransform);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Mathf.Clamp01(pos * 2f));
            yield return 0;
        }

        // The board is hidden while the camera stays at the flag.
        camera.cullingMask = ~World.BOARD_LAYER_MASK;
        Game.instance.EndCameraPan();
    }

    Vector3 GoProShake() {
        // Sine waves of different frequencies and phases per axis give a smooth, time-based wobble
        // of about ±0.05 per axis.
        float x = Mathf.Sin(Time.time * 3f);
        float y = Mathf.Sin(Time.time * 2.5f - 0.6f) * 0.1f + Mathf.Sin(Time.time * 2.7f + 0.23f);
        float z = Mathf.Sin(Time.time * 3.2f + 1f);
        return new Vector3(x, y, z) * 0.05f;
    }
    
    void OnDisable() {
        // Removes each handler that Start subscribed.
        Controls.OnStartTouch -= OnStartTouch;
        Controls.OnEndTouch -= OnEndTouch;

        Game.OnReset -= OnReset;
        Game.OnGameOver -= OnGameOver;
        Game.OnPause -= OnPause;
        Game.OnArrive -= OnArrive;
        Game.OnToggleMenu -= OnToggleMenu;
        Game.OnCompleteLevel -= OnCompleteLevel;
        Game.OnToggleSettings -= OnToggleSettings;
    }
}
