/*
 * Overlays cross icons on the screen for rocks and gates near the board. A coroutine refreshes
 * closeRocks every second frame with a sphere query of radius MAX_DISTANCE around the board.
 * Update projects each hit to the screen and places one pooled cross image per visible obstacle,
 * faded by distance. It parks unused crosses off screen. The 100 crosses are created once in
 * Start, which caps how many obstacles can be marked per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ObstacleHUD : MonoBehaviour {
    public Sprite blackCross;
    public Sprite blueCross;

    public GameObject obstacleCrossPrefab;

    private Transform boardTransform;
    private Steering steering;
    private Canvas canvas;
    private RectTransform canvasRectTransform;
    private UnityEngine.Camera camera;
    private Transform cameraTransform;

    private Image[] obstacleCrosses = new Image[100];
    
    private const int MAX_DISTANCE = 120;

    /// <summary>
    /// Already filled when Start returns, because StartCoroutine runs the coroutine up to its first
    /// yield immediately.
    /// </summary>
    Collider[] closeRocks;
    int currentObstacle = 0;
    
    void Start () {
        canvas = GetComponentInParent<Canvas>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();

        boardTransform = FindObjectOfType<Board>().transform;
        cameraTransform = FindObjectOfType<CameraController>().transform;
        steering = FindObjectOfType<Steering>();

        camera = UnityEngine.Camera.main;

        for(int i = 0 ; i < obstacleCrosses.Length; i++) {
            GameObject crossGo = Instantiate(obstacleCrossPrefab);
            crossGo.transform.parent = transform;

            crossGo.transform.position = Vector3.zero;

            obstacleCrosses[i] = crossGo.GetComponent<Image>();
        }

        StartCoroutine(UpdateCloseRocks());
    }

    IEnumerator UpdateCloseRocks() {
        while(true) {
            Vector3 pos = boardTransform.position + cameraTransform.forward * (steering.speed * 5f);
            Debug.DrawRay(pos, Vector3.up * MAX_DISTANCE, Color.magenta, 0.1f);
            // Queries colliders on the rock and gate masks within MAX_DISTANCE of the board; the
            // two yields make this run every second frame.
            closeRocks = Physics.OverlapSphere(boardTransform.position, MAX_DISTANCE, World.ROCK_MASK | World.GATE_LAYER_MASK);
            
            yield return 0;
            yield return 0;
        }
    }
    
    void Update () {
        // Squared radius (14400), so distances are compared without square roots.
        float maxDistance = MAX_DISTANCE * MAX_DISTANCE;

        Vector3 offset = new Vector3(Screen.width, Screen.height, 0f) / 2f;
        
        int crossCount = 0;

        for (int i = 0; i < closeRocks.Length && crossCount < obstacleCrosses.Length; i++) {
            if (i < closeRocks.Length) {
                Vector3 raiseUpVector;
                
                // A collider destroyed since the last query compares equal to null and is skipped.
                if (closeRocks[i] == null) {
                    continue;
                }

                // Gates get the blue cross placed 2 units up, and rocks the black one placed 1
                // unit up.
                if (closeRocks[i].gameObject.layer == World.GATE_LAYER) {
                    obstacleCrosses[crossCount].sprite = blueCross;
                    raiseUpVector = Vector3.up * 2f;
                } else {
                    obstacleCrosses[crossCount].sprite = blackCross;
                    raiseUpVector = Vector3.up ;
                }

                Vector3 pos = camera.WorldToScreenPoint(closeRocks[i].transform.position + raiseUpVector);

                // Only points in front of the camera and inside the screen get a cross; the others
                // take no pool slot.
                if (pos.z > 0 && pos.x > 0 && pos.x < Screen.width && pos.y > 0 & pos.y < Screen.height) {
                    pos -= offset;
                    
                    pos.x = -pos.x;

                    // The offset from the screen center is converted to canvas units; after the
                    // two sign flips x keeps its sign. For example, 480 px on a 1920 px screen
                    // over a 1080-wide canvas gives 270.
                    Vector3 uiPosition = new Vector3(-pos.x * canvasRectTransform.rect.width / Screen.width, pos.y * canvasRectTransform.rect.height / Screen.height, 0f);

                    obstacleCrosses[crossCount].rectTransform.anchoredPosition = uiPosition;

                    // amount = 1 - d²/R², clamped to 0.2..1, and alpha is amount × 0.8. A rock 60
                    // units away gives 1 - 3600/14400 = 0.75, so alpha is 0.6.
                    float dist = maxDistance - Vector3.SqrMagnitude(boardTransform.position - closeRocks[i].transform.position);
                    float amount = dist / maxDistance;

                    amount = Mathf.Clamp(amount, 0.2f, 1);
                    obstacleCrosses[crossCount].color = new Color(1f, 1f, 1f, amount * 0.8f);

                    crossCount++;
                }
            }
        }
        
        // Leftover crosses are moved far off the canvas instead of being disabled.
        for(int i = crossCount; i < obstacleCrosses.Length ; i++) {
            obstacleCrosses[i].rectTransform.anchoredPosition = new Vector3(10000f, 10000f, 10000f);
        }
    }
    
}
