using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ride's energy, in seconds: it runs down while playing, air time and gates add to it, and it is
/// full again at every flag and reset.
/// </summary>
public class Energy : MonoBehaviour
{
    public static Energy instance;

    /// <summary>
    /// Seconds a gate adds, as TimeAdderUI counts them up.
    /// </summary>
    public const float GATE_TIME = 10f;
    /// <summary>
    /// Air distance worth a second; the longest stretch counted, 240, is worth 10.
    /// </summary>
    const float DISTANCE_PER_SECOND = 24f;

    public float energy;
    public bool energyIsDepleting;
    public Text energyText;

    float fullEnergy = 40f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        TerrainLoader terrainLoader = FindObjectOfType<TerrainLoader>();
        if (terrainLoader != null) fullEnergy = terrainLoader.levelDefaultEnergy;
        energy = fullEnergy;

        Game.OnArrive += OnArrive;
        Game.OnReset += OnReset;
        UpdateUI();
    }

    void Update()
    {
        energyIsDepleting = Game.instance.state == Game.State.PLAYING && energy > 0f;
        if (energyIsDepleting)
        {
            energy = Mathf.Max(0f, energy - Time.deltaTime);
        }
        UpdateUI();
    }

    public void Add(float amount)
    {
        energy += amount / DISTANCE_PER_SECOND;
    }

    public void PassGate()
    {
        energy += GATE_TIME;
        TimeAdderUI.instance.ShowAddTime();
        FindObjectOfType<TimeAdder3D>().Show();
    }

    void OnArrive(Flag flag, bool isNewFlag)
    {
        energy = fullEnergy;
    }

    void OnReset(bool userReset)
    {
        energy = fullEnergy;
    }

    /// <summary>
    /// Seconds with two decimals, e.g. "07.25".
    /// </summary>
    void UpdateUI()
    {
        int whole = Mathf.FloorToInt(energy);
        int hundredths = Mathf.Min(Mathf.FloorToInt((energy - whole) * 100f), 99);
        energyText.text = whole.ToString("D2") + "." + hundredths.ToString("D2");
    }

    void OnDisable()
    {
        Game.OnArrive -= OnArrive;
        Game.OnReset -= OnReset;
    }
}
