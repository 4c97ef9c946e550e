using UnityEngine;

/// <summary>
/// Keeps references to the energy bar text and the board.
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

	void Start () {
        energyBarTransform = GetComponent<Energy>().energyText.transform;
        board = FindObjectOfType<Board>();
    }
}
