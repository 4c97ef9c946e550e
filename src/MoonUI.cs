/*
 * Drives the menu moon. It shows or hides its renderers, turns drags into rotation once at least
 * one path area is completed, snaps near the path coordinates published by MoonMarkers, and
 * animates double-tap rotations. The moon's Euler x and z, rounded to 5°, act as area coordinates:
 * UpdateUI turns them into coordinate text, a terrain icon, online completion text and the public
 * flags inRange, freeOrPurchasedArea and isCurrentArea. unroundedRotation accumulates drag input
 * apart from transform.rotation, so snapping never feeds back into later drags. While a coroutine
 * animates the rotation, autoRotateActive suspends drag handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MoonUI : MonoBehaviour {
    public Material moonMaterial;
    private Renderer renderer;

    private Controls controls;
    private MoonMarkers moonMarkers;

    /// <summary>
    /// Set on every frame that has a drag, otherwise on one frame in 200; it is cleared when the
    /// menu opens.
    /// </summary>
    public bool changed = false;
    /// <summary>
    /// coordinatesX and coordinatesZ are the rounded Euler x and z, always multiples of 5 in
    /// 0..355.
    /// </summary>
    public int coordinatesX;
    public int coordinatesZ;
    public bool inRange = false;
    public bool freeOrPurchasedArea;
    public bool isCurrentArea;

    public Text seedText;
    public Text lastCompleteText;
    public UnityEngine.UI.Image terrainTypeImage;
    
    private Transform cameraControllerTransform;
    
    private bool canRotate = false;
    private bool fullMoonUnlocked = false;
    /// <summary>
    /// Cached count passed to Moon.CoordinatesToArea; it is refreshed only in Start and on settings
    /// updates.
    /// </summary>
    private int areasCompletedOnPath;
    private bool typeImagesLoaded = false;
    /// <summary>
    /// Sprites are indexed by area + 1, so the area must lie in -1..11 for the 13 loaded entries.
    /// </summary>
    private Sprite[] _typeImages;
    public Sprite[] typeImages { get { return _typeImages; } private set { _typeImages = value; } }
    
    /// <summary>
    /// Drag rotation before snapping; it is resynced to transform.rotation after every scripted
    /// rotation.
    /// </summary>
    private Quaternion unroundedRotation = Quaternion.identity;
    private bool autoRotateActive = false;
    /// <summary>
    /// Coordinates of the last loaded area; isCurrentArea compares the rounded coordinates against
    /// these.
    /// </summary>
    private int[] currentAreaCoordinates = new int[2];
    
    /// <summary>
    /// Fraction of the moon revealed, from 0 to 1, computed by GetSavedMoonArea.
    /// </summary>
    private float areaAmount;

    /// <summary>
    /// ShowMoon(false) disables the renderers before the handlers are attached. OnEnable can run
    /// UpdateUI before this method, which is why UpdateUI loads the sprites itself if needed.
    /// </summary>
    void Start () {
        renderer = GetComponent<Renderer>();

        cameraControllerTransform = FindObjectOfType<CameraController>().transform;

        moonMarkers = GetComponentInChildren<MoonMarkers>();
        ShowMoon(false);

        controls = FindObjectOfType<Controls>();

        Game.OnToggleMenu += OnToggleMenu;
        Controls.OnDoubleTap += OnDoubleTap;
        Controls.OnStartTouch += OnStartTouch;
        Controls.OnEndTouch += OnEndTouch;
        CameraBase.OnAspectChange += OnAspectChange;
        Settings.OnUpdateSettings += OnUpdateSettings;

        areasCompletedOnPath = Settings.GetAreasCompletedOnPath();

        LoadTypeImages();
    }
    
     /// <summary>
     /// Reapplies the revealed area and the cached path count, then refreshes the UI for the
     /// present rotation without rotating the moon.
     /// </summary>
     void OnUpdateSettings() {
        areaAmount = GetSavedMoonArea();
        SetMoonArea(areaAmount);
        areasCompletedOnPath = Settings.GetAreasCompletedOnPath();
        UpdateUI();
    }

    /// <summary>
    /// Loads Types/type_00 through Types/type_12 (D2 pads to two digits); a missing resource leaves
    /// a null slot.
    /// </summary>
    void LoadTypeImages() {
        typeImages = new Sprite[13];
        for(int i = 0 ; i < typeImages.Length; i++) {
            typeImages[i] = Resources.Load<Sprite>("Types/type_" + i.ToString("D2"));
        }

        typeImagesLoaded = true;
    }
    
    /// <summary>
    /// In portrait the scale is 3.9 at aspect NARROWEST_ASPECT and grows by 0.8 per unit of aspect
    /// above it. Otherwise the base is 4.4, the multiplier is zero at aspect 1/NARROWEST_ASPECT and
    /// negative for wider screens, so it shrinks by 0.18 per unit.
    /// </summary>
    void OnAspectChange(float aspect) {
        if (aspect < 1f) {
            Vector3 scale = Vector3.one * 3.9f;
            float multipler = ((aspect - CameraBase.NARROWEST_ASPECT) * 0.8f);
            transform.localScale = scale * (1f + multipler);
        } else {
            Vector3 scale = Vector3.one * 4.4f;
            float multipler = ((-aspect + (1f / CameraBase.NARROWEST_ASPECT)) * 0.18f);
            transform.localScale = scale * (1f + multipler);
        }
    }
    
    void OnEndTouch() {
        moonMaterial.SetFloat("_LinesAmount", 0f);
    }

    void OnStartTouch() {
        StartCoroutine(ShowGrid());
    }

    /// <summary>
    /// Waits 0.3 s, then raises _LinesAmount by 2 per second until it reaches 0.8 (about 0.4 s) or
    /// the touch ends. If the touch ended, the grid is cleared. A touch released during the wait
    /// skips the loop and is cleared at once.
    /// </summary>
    IEnumerator ShowGrid() {
        
        yield return new WaitForSeconds(0.3f);

        float alpha = 0f;
        while(alpha < 0.8f && controls.touching) {
            alpha += Time.deltaTime * 2f;
            moonMaterial.SetFloat("_LinesAmount", alpha);
            yield return 0;
        }

        if(!controls.touching) {
            moonMaterial.SetFloat("_LinesAmount", 0f);
        }
    }

    /// <summary>
    /// Double taps only act in the menu state, and each one starts its own AutoRotate.
    /// </summary>
    void OnDoubleTap() {
        if(Game.instance.state != Game.State.MENU) {
            return;
        }

        StartCoroutine(AutoRotate());
    }

    void OnToggleMenu(bool menuOn) {
        ShowMoon(menuOn);

        if(menuOn) {
            changed = false;
        }
    }

    /// <summary>
    /// After 0.5 s the moon wobbles around its start rotation for about 0.67 s, since f grows by
    /// 1.5 per second. The offset (sin 5f·r, 0, cos 5f·r) has r shrinking from 5° to 0, and the
    /// exact start rotation is restored at the end.
    /// </summary>
    IEnumerator ShowRotate() {

        autoRotateActive = true;

        float f = 0f;
        Quaternion originRotation = transform.rotation;
        
        yield return new WaitForSeconds(0.5f);

        while (f < 1f) {
            f= Mathf.Clamp01(f + Time.deltaTime * 1.5f);

            float radius = 5f * (1f-f);

            transform.rotation = originRotation * Quaternion.Euler(Mathf.Sin(f * 5f) * radius, 0f, Mathf.Cos(f * 5f) * radius);

            yield return 0;
        }

        transform.rotation = originRotation;
        unroundedRotation = transform.rotation;

        autoRotateActive = false;

        UpdateUI();
    }

    /// <summary>
    /// If both rounded coordinates are nonzero, the target keeps only the camera controller's yaw,
    /// with x = z = 0. Otherwise, when either is 0, it turns to the last loaded area with that yaw.
    /// This makes a double tap alternate between those two orientations. The tween lasts about 0.25
    /// s because f grows by 4 per second. Since f can pass 1 on the last frame, the target is
    /// assigned outright afterwards.
    /// </summary>
    IEnumerator AutoRotate() {

        autoRotateActive = true;

        float f = 0f;
        Quaternion originRotation = transform.rotation;

        int[] coordinates = RotationToCoordinates(transform.rotation);

        currentAreaCoordinates = Moon.SeedToCoordinate(Settings.GetLastLoadedAreaSeed());

        Quaternion targetRotation;

        if (coordinates[0] != 0 && coordinates[1] != 0) {
            targetRotation = Quaternion.Euler(new Vector3(0f, cameraControllerTransform.eulerAngles.y, 0f));
        } else {
            targetRotation = CoordinatesToRotation(currentAreaCoordinates[0], currentAreaCoordinates[1]);
            targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, cameraControllerTransform.eulerAngles.y, targetRotation.eulerAngles.z);
        }

        while (f < 1f) {
            f += Time.deltaTime * 4f;

            float tweenAmount = Menu.DefaultEase(f);
            
            transform.rotation = Quaternion.Slerp(originRotation, targetRotation, tweenAmount);

            yield return 0;
        }

        transform.rotation = targetRotation;
        unroundedRotation = transform.rotation;

        autoRotateActive = false;

        UpdateUI();
    }
    
    void Update () {
        if(Game.instance.state != Game.State.MENU) {
            return;
        }

        // The moon is kept 7.3 units above the camera every menu frame, even while a coroutine is
        // rotating it.
        transform.position = GetDefaultPosition();
        
        if (autoRotateActive) {
            return;
        }

        // Drag speed rotates the moon 40° per unit, about the camera's up axis (horizontal drag)
        // and its right axis (vertical drag). The rotations are applied in world space by
        // left-multiplying.
        if (!controls.dragSpeed.Equals(Vector3.zero) && canRotate) {

            unroundedRotation = Quaternion.AngleAxis(-controls.dragSpeed.x * 40f, Camera.main.transform.up) * unroundedRotation;
            unroundedRotation = Quaternion.AngleAxis(controls.dragSpeed.y * 40f, Camera.main.transform.right) * unroundedRotation;

            transform.rotation = unroundedRotation;
            
            if(moonMarkers.snapablePositions.Count > 0) {
                
                // Euler x/z wrapped to 0..360 are compared with each snap point. A squared
                // distance below 4 means both axes lie within 2° combined, for example an offset
                // of (1, 1) gives 2. Slerp with t = 1 equals the target, and a later match in the
                // list overrides an earlier one. There is no wraparound, so 359 and 1 count as 358
                // apart.
                float x = Mathf.Repeat(unroundedRotation.eulerAngles.x, 360);
                float z = Mathf.Repeat(unroundedRotation.eulerAngles.z, 360);
                Vector2 pos = new Vector2(x, z);
                
                for (int i = 0; i < moonMarkers.snapablePositions.Count; i++) {
                    float dist = Vector2.SqrMagnitude(pos - moonMarkers.snapablePositions[i]);
                    float distThreshold = 4;
                    
                    if (dist < distThreshold) {
                        Quaternion targetRotation = Quaternion.Euler(moonMarkers.snapablePositions[i].x, transform.eulerAngles.y, moonMarkers.snapablePositions[i].y);
                        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 1);
                    }
                }
            }

            changed = true;
        } else {
            // Without a drag, the UI still refreshes on every 200th frame.
            changed = Time.frameCount % 200 == 0;
        }

        if (changed) {
            UpdateUI();
        }
    }

    public void ShowMoon(bool show) {
        
        if (show) {

            // Rotation stays locked until at least one path area is completed.
            canRotate = Settings.GetAreasCompletedOnPath() > 0;

            // Turns the moon to the last loaded area before the coordinates and unroundedRotation
            // are captured from it.
            SetToSavedMoonArea();

            currentAreaCoordinates = Moon.SeedToCoordinate(Settings.GetLastLoadedAreaSeed());

            transform.position = GetDefaultPosition();
            unroundedRotation = transform.rotation;

            areaAmount = GetSavedMoonArea();
            
            // The true argument also reaches children that are inactive, so their renderers are
            // enabled as well.
            foreach(Renderer r in GetComponentsInChildren<Renderer>(true)) {
                r.enabled = true;
            }

            OnAspectChange(CameraBase.GetAspect());

            UpdateUI();
        } else {
            foreach(Renderer r in GetComponentsInChildren<Renderer>(true)) {
                r.enabled = false;
            }
        }
    }

    /// <summary>
    /// The moon's position: 7.3 units straight above the main camera.
    /// </summary>
    public Vector3 GetDefaultPosition() {
        return  Camera.main.transform.position + Vector3.up * 7.3f;
    }

    public float SetToSavedMoonArea() {
        int[] currentAreaCoordinates = Moon.SeedToCoordinate(Settings.GetLastLoadedAreaSeed());
        Quaternion moonRotation = CoordinatesToRotation(currentAreaCoordinates[0], currentAreaCoordinates[1]);

        transform.rotation = Quaternion.Euler(moonRotation.eulerAngles.x, cameraControllerTransform.eulerAngles.y, moonRotation.eulerAngles.z);

        unroundedRotation = transform.rotation;

        areaAmount = GetSavedMoonArea();

        SetMoonArea(areaAmount);

        return(areaAmount);
    }

    /// <summary>
    /// Reveals 1/18 of the moon per completed path area: 9 areas give 0.5, and 18 or more give 1.
    /// </summary>
    public float GetSavedMoonArea() {
        return Mathf.Clamp01(Settings.GetAreasCompletedOnPath() / 18f);
    }

    /// <summary>
    /// A minimum of 0.028 means zero completed areas still set a small _Area; the grid lines are
    /// also cleared. The field areaAmount is not changed here.
    /// </summary>
    public void SetMoonArea(float areaAmount) {
        areaAmount = Mathf.Max(areaAmount, 0.028f);

        moonMaterial.SetFloat("_LinesAmount", 0f);
        moonMaterial.SetFloat("_Area", areaAmount);
    }
    
    /// <summary>
    /// Rounds each Euler angle to the nearest 5°. For example 12.4 becomes 10, and 357.6 rounds to
    /// 360, which is wrapped to 0.
    /// </summary>
    public int[] RotationToCoordinates(Quaternion rotation) {
        int[] coordinates = new int[2];
        coordinates[0] = Mathf.RoundToInt(rotation.eulerAngles.x / 5) * 5;
        coordinates[1] = Mathf.RoundToInt(rotation.eulerAngles.z / 5) * 5;

        if(coordinates[0] >= 360) {
            coordinates[0] = 0;
        }
        if(coordinates[1] >= 360) {
            coordinates[1] = 0;
        }

        return coordinates;
    }
    
    public Quaternion CoordinatesToRotation(int x, int z) {
        return Quaternion.Euler(x, 0, z);
    }

    public float GetMoonArea() {
        return areaAmount;
    }
    
    /// <summary>
    /// Flags and text come from the rotation rounded to 5°. Moon.CoordinatesToArea sets inRange
    /// through ref, and areas below 3 count as free. Text, online data and the icon appear only
    /// when the spot is both in range and free or purchased.
    /// </summary>
    public void UpdateUI() {

        // Calculate rotation coordinates to 5 degrees
        int[] coordinates = RotationToCoordinates(transform.rotation);
        coordinatesX = coordinates[0];
        coordinatesZ = coordinates[1];

        fullMoonUnlocked = Settings.GetFullMoonUnlocked();
        float f = fullMoonUnlocked ? 1 : 0;
        moonMaterial.SetFloat("_UnlockFullMoon", f);

        int area = Moon.CoordinatesToArea(coordinatesX, coordinatesZ, ref inRange, areasCompletedOnPath);
        
        freeOrPurchasedArea = fullMoonUnlocked || area < 3;
        
        if (inRange && freeOrPurchasedArea) {
            float xCoordinate = Mathf.Repeat(coordinatesX, 360);
            float zCoordinate = Mathf.Repeat(coordinatesZ, 360);

            string x;
            // Angles above 180 read as north of 360 - x, the rest as south. For example x = 275
            // gives N 085 and x = 40 gives S 040, joined by a narrow no-break space. Z splits the
            // same way into E and W.
            if(xCoordinate > 180f) {
                x = "N\u202F" + ((int)(360f - xCoordinate)).ToString("D3");
            } else {
                x = "S\u202F" + ((int)xCoordinate).ToString("D3");
            }

            string z;
            if(zCoordinate > 180f) {
                z = "E\u202F" + (360 - (int)zCoordinate).ToString("D3");
            } else {
                z = "W\u202F" + ((int)zCoordinate).ToString("D3");
            }
            
            seedText.text = x + "°\n" + z + "°";
            
            // Without an Online instance the method returns after the coordinate text, leaving the
            // completion text, the icon and isCurrentArea as they were.
            if(Online.instance == null) {
                return;
            }

            string lastCompleteString;
            int hourSinceComplete = Online.instance.GetCompleteTimes(coordinatesX, coordinatesZ, out lastCompleteString);
            lastCompleteText.text = lastCompleteString;

            // -1 is shown grey, more than 24 hours white, and anything else in the highlight
            // color.
            if(hourSinceComplete == -1) {
                lastCompleteText.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1f);
            } else if(hourSinceComplete > 24) {
                lastCompleteText.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
            } else {
                lastCompleteText.color = Menu.HIGHLIGHT_COLOR;
            }
            
            terrainTypeImage.color = new UnityEngine.Color(1f, 1f, 1f, 1f);

            if(!typeImagesLoaded) {
                LoadTypeImages();
            }

            terrainTypeImage.sprite = typeImages[area + 1];

            isCurrentArea = currentAreaCoordinates[0] == coordinatesX && currentAreaCoordinates[1] == coordinatesZ;
            
        } else {
            // Single spaces and a transparent icon blank the panel when the spot is out of range
            // or locked.
            lastCompleteText.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
            lastCompleteText.text = " ";
            
            terrainTypeImage.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
            seedText.text = " ";
        }
    }

    /// <summary>
    /// Refreshes whenever the object is re-enabled.
    /// </summary>
    void OnEnable() {
        UpdateUI();
    }

    void OnDisable() {
        Settings.OnUpdateSettings -= OnUpdateSettings;
        CameraBase.OnAspectChange -= OnAspectChange;
        Game.OnToggleMenu -= OnToggleMenu;
        Controls.OnDoubleTap -= OnDoubleTap;
        Controls.OnStartTouch -= OnStartTouch;
        Controls.OnEndTouch -= OnEndTouch;
    }

}
