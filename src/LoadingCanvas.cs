/*
 * A loading screen kept as a single instance across scene loads. Each enable shows the last loaded
 * area's coordinates and type icon, and Update steps the progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvas : MonoBehaviour 
{
	public static LoadingCanvas instance;

	public Text seedText;
	public Image typeImage;
	public Image progressBar;

	float startTime;

	void Start () 
	{
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		instance = this;
	}

	void OnEnable()
	{
		startTime = 0;

		int seed = Settings.GetLastLoadedAreaSeed();
		int[] xz = Moon.SeedToCoordinate(seed);

		float latitude = Mathf.Repeat(xz[0], 360);
		float longitude = Mathf.Repeat(xz[1], 360);

		string latitudeString;
		string longitudeString;

		if (latitude > 180)
		{
			// Values above 180 read as north, so 350 gives "N 010", while 90 gives "S 090".
			latitudeString = "N " + ((int)(360 - latitude)).ToString("D3");
		}
		else
		{
			latitudeString = "S " + ((int)(latitude)).ToString("D3");
		}
		
		if (longitude > 180)
		{
			longitudeString = "E " + (360 - (int)longitude).ToString("D3");
		}
		else
		{
			longitudeString = "W " + ((int)(longitude)).ToString("D3");
		}



		seedText.text = latitudeString + "°\n" + longitudeString + "°";

		// The area index is shifted to start at one, so area 0 loads "Types/type_01".
		int type = Moon.CoordinatesToArea(xz[0], xz[1]) + 1;
		typeImage.sprite = Resources.Load<Sprite>("Types/type_" + (type).ToString("D2"));
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		float percentage = Mathf.Repeat((Time.time - startTime) * 8, 8.0f);

		// For example, at 0.3 s the raw value 2.4 rounds to 2, giving 0.25 - 0.05 = 0.2; the bar
		// loops every second in steps of one eighth.
		percentage = (Mathf.RoundToInt(percentage) / 8f) - 0.05f;

		progressBar.fillAmount = percentage;
	}
}
