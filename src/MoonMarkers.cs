/*
 * Places marker objects on a unit sphere under this object for the levels on the path, for
 * completed levels off the path and for the current area, and draws a line through the path
 * markers. UpdateMarkers rebuilds all of this from Settings whenever a level is completed, the
 * menu opens or settings change. Marker transforms are pooled in markers and reused by index, and
 * new ones are created only when the pool runs short. It also fills snapablePositions, which
 * MoonUI reads for rotation snapping, and picks the first uncompleted path marker for Update to
 * pulse.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoonMarkers : MonoBehaviour {
    /// <summary>
    /// Pool reused across rebuilds: path markers take the first slots in PATH_LEVEL_SEEDS order,
    /// and completed off-path markers follow them.
    /// </summary>
    private List<Transform> markers = new List<Transform>();

    public Material pathMarkerMaterial;
    public Material completedMarkerMaterial;
    public GameObject markerPrefab;
    public GameObject markerCurrentArea;

    private LineRenderer lineRenderer;
    private Transform nextMarkerOnPath;

    /// <summary>
    /// Holds one entry per path level, as the uncentered coordinate pair from
    /// Moon.SeedToCoordinate; MoonUI compares its Euler x/z against these.
    /// </summary>
    public List<Vector2> snapablePositions;

    private float defaultMarkerScale = 0.25f;

    private enum MARKER_TYPE { CURRENT, PATH, COMPLETED };

    void Start () {

        // Replaces any list assigned in the inspector; UpdateMarkers clears this list, so it must
        // not run before Start.
        snapablePositions = new List<Vector2>();

        Game.OnCompleteLevel += OnCompleteLevel;
        Game.OnToggleMenu += OnToggleMenu;
        Settings.OnUpdateSettings += OnUpdateSettings;
        lineRenderer = GetComponentInChildren<LineRenderer>();
    }
    
    /// <summary>
    /// The pool otherwise never shrinks, so every marker is destroyed here before the rebuild; a
    /// settings change that lowers the completed count therefore leaves no stale markers.
    /// </summary>
    void OnUpdateSettings() {
        // Remove all markers
        for(int i = 0 ; i < markers.Count ; i++) {
            Destroy(markers[i].gameObject);
        }

        markers.Clear();

        UpdateMarkers();
    }

    /// <summary>
    /// Only opening the menu refreshes; closing it leaves the markers untouched.
    /// </summary>
    void OnToggleMenu(bool menuOn) {
        if(menuOn) {
            UpdateMarkers();
        }
    }

    void OnCompleteLevel(Flag flag, bool unlockNewArea) {
        UpdateMarkers();
    }
    
    void UpdateMarkers() {

        int currentLoadedArea = Settings.GetLastLoadedAreaSeed();
        
        Debug.Log("Update moon markers.");

        int markerCount = 0;

        List<Vector3> points = new List<Vector3>();

        int[] completed = Settings.GetCompletedAreaSeeds();

        snapablePositions.Clear();

        // Reset so the loop below picks the first uncompleted path level; if every path level is
        // completed it stays null and Update pulses nothing.
        nextMarkerOnPath = null;

        // Set markers along the path
        for(int i = 0 ; i < Settings.PATH_LEVEL_SEEDS.Length ; i++) {

            bool completedLevel = false;

            for(int j = 0 ; j < completed.Length ; j++) {
                if(Settings.PATH_LEVEL_SEEDS[i] == completed[j]) {
                    completedLevel = true;
                }
            }

            GameObject newMarker;

            // Creates a marker only once markerCount has passed the pool size; otherwise the
            // existing marker at that index is repositioned and re-materialed.
            if(markerCount >= markers.Count) {
                newMarker = Instantiate(markerPrefab);
                newMarker.transform.parent = transform;
                newMarker.layer = LayerMask.NameToLayer("MoonUI");
                markers.Add(newMarker.transform);
            }

            MARKER_TYPE markerType = completedLevel ? MARKER_TYPE.COMPLETED : MARKER_TYPE.PATH;

            // c is the raw coordinate pair SetupTransform was given, not the shifted pair it used
            // for placement.
            int[] c = SetupTransform(markers[markerCount].transform, Settings.PATH_LEVEL_SEEDS[i], markerType);

            // Each line point is pulled 0.1% toward the sphere center, so the line runs just
            // inside the radius the markers sit on.
            points.Add(markers[markerCount].localPosition * 0.999f);

            snapablePositions.Add(new Vector2(c[0], c[1]));

            if(!completedLevel && nextMarkerOnPath == null) {
                nextMarkerOnPath = markers[markerCount];
            }

            // Makes the marker scale regardless of the parent's scale
            markers[markerCount].localScale = Vector3.one * defaultMarkerScale;

            // Move with camera center
            c[0] -= 90;
            c[1] += 90;

            markerCount++;
        }

        // Set markers of completed non-path levels
        for(int i = 0 ; i < completed.Length ; i++) {
            // Completed levels that are on the path were already drawn above; only the others get
            // a marker here, and they join neither the line nor the snap list.
            bool isPathLevel = false;

            for(int j = 0 ; j < Settings.PATH_LEVEL_SEEDS.Length ; j++) {
                if(Settings.PATH_LEVEL_SEEDS[j] == completed[i]) {
                    isPathLevel = true;
                }
            }

            if(!isPathLevel) {

                GameObject newMarker;

                if(markerCount >= markers.Count) {
                    newMarker = Instantiate(markerPrefab);
                    newMarker.transform.parent = transform;
                    newMarker.layer = LayerMask.NameToLayer("MoonUI");
                    markers.Add(newMarker.transform);
                }

                SetupTransform(markers[markerCount].transform, completed[i], MARKER_TYPE.COMPLETED);

                markerCount++;
            }
        }

        // The vertex count is set before the positions so that it matches the array length.
        lineRenderer.SetVertexCount(points.Count);
        lineRenderer.SetPositions(points.ToArray());

        // The CURRENT type leaves this marker's material unchanged, and it is not part of the
        // pool.
        SetupTransform(markerCurrentArea.transform, currentLoadedArea, MARKER_TYPE.CURRENT);
    }


    void Update() {
        if(Game.instance.state != Game.State.MENU) {
            return;
        }
        if(nextMarkerOnPath != null) {
            // |sin(4t)| runs from 0 to 1 and back every π/4 s (about 0.79 s), so the scale factor
            // swings between 0.9 and 1.5, i.e. 0.225 to 0.375 with the default scale.
            nextMarkerOnPath.localScale = Vector3.one * defaultMarkerScale * (Mathf.Abs(Mathf.Sin(Time.time * 4f)) * 0.6f + 0.9f);
        }
    }
    
    int[] SetupTransform(Transform t, int seed, MARKER_TYPE markerType) {
        int[] c = Moon.SeedToCoordinate(seed);
        return SetupTransform(t, c, markerType);
    }

    /// <summary>
    /// Shifts the pair by (-90, +90): for example (100, 20) becomes (10, 110). The shifted angles
    /// in radians act as polar angle a and azimuth b, giving the unit vector (-sin a cos b, sin a
    /// sin b, cos a); a = 0 lands on (0, 0, 1). The marker's forward then points away from this
    /// object's parent. The method returns the unshifted input.
    /// </summary>
    int[] SetupTransform(Transform t, int[] coordinates, MARKER_TYPE markerType) {
        // Set the coordinates to the center of the level instead of the corner
        int[] c = new int[] { coordinates[0] - 90, coordinates[1] + 90 };

        float[] radCoords = Moon.DegreeCoordinatesToRad(c);
        float x = -Mathf.Sin(radCoords[0]) * Mathf.Cos(radCoords[1]);
        float y = Mathf.Sin(radCoords[0]) * Mathf.Sin(radCoords[1]);
        float z = Mathf.Cos(radCoords[0]);
        
        t.localPosition = new Vector3(x, y, z);
        t.forward = t.position - transform.parent.position;

        t.gameObject.name = "X: " + c[0] + "   Y:" + c[1]; // Just for debugging

        if(markerType == MARKER_TYPE.PATH) {
            t.GetComponent<Renderer>().material = pathMarkerMaterial;
        } else if(markerType == MARKER_TYPE.COMPLETED) {
            t.GetComponent<Renderer>().material = completedMarkerMaterial;
        }

        return coordinates;
    }

    /// <summary>
    /// Unsubscribes the three handlers added in Start.
    /// </summary>
    void OnDisable() {
        Game.OnCompleteLevel -= OnCompleteLevel;
        Game.OnToggleMenu -= OnToggleMenu;
        Settings.OnUpdateSettings -= OnUpdateSettings;
    }
    
    /// <summary>
    /// Rounds this object's Euler x and z to whole degrees and places the current-area marker
    /// there.
    /// </summary>
    public void UpdateCurrentPosition() {
        int x, y;
        x = Mathf.RoundToInt(transform.eulerAngles.x);
        y = Mathf.RoundToInt(transform.eulerAngles.z);

        int[] c = new int[] { x, y };
        SetupTransform(markerCurrentArea.transform, c, MARKER_TYPE.CURRENT);
    }
}
