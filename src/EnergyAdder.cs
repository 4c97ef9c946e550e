using UnityEngine;

/// <summary>
/// Keeps references to the energy bar text and the board, and starts an air-time payout for each
/// long enough jump.
/// </summary>
public class EnergyAdder : MonoBehaviour {
    private Transform energyBarTransform;
    /// <summary>
    /// Limits, in distance units, on how far a not-grounded stretch counts.
    /// </summary>
    public const int MIN_NOT_GROUNDED_DISTANCE = 10;
    public const int MAX_NOT_GROUNDED_DISTANCE = 240;
    

    private Board board;

    public GameObject addTextPrefab;
    public GameObject addTimePrefab;

    private EnergyAdderUI currentEnergyAdder;
    private TimeAdderUI currentTimeAdder;
    private bool stretchPaid;

	void Start () {
        energyBarTransform = GetComponent<Energy>().energyText.transform;
        board = FindObjectOfType<Board>();
    }

    void Update () {
        // An air stretch past the free minimum gets one payout that counts it up and pays on
        // landing; the next only once the board is down again.
        if (board.notGroundedDistance <= MIN_NOT_GROUNDED_DISTANCE) {
            stretchPaid = false;
        } else if (!stretchPaid) {
            stretchPaid = true;
            currentEnergyAdder = Instantiate(addTextPrefab, transform).GetComponent<EnergyAdderUI>();
            currentEnergyAdder.Init(board, energyBarTransform);
        }
    }
}
