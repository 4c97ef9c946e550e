/*
 * Shows its child objects while MapMagic generates terrain and hides them once a terrain is
 * applied; the children start hidden.
 */
using UnityEngine;
using MapMagic;

public class GeneratingTerrainMessage : MonoBehaviour 
{	
	void Start ()
	{
		MapMagic.MapMagic.OnApplyCompleted += OnApplyCompleted;
		MapMagic.MapMagic.OnGenerateStarted += OnGenerateStarted;

		Debug.Log("registering.");

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Any completed terrain hides the message, even if another generation started after it.
	/// </summary>
	void OnApplyCompleted (Terrain terrain)
	{
		Debug.Log("INFO Terrain generate completed.");

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	void OnGenerateStarted ()
	{
		Debug.Log("INFO Terrain generate started.");

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}

	void OnDisable ()
	{
		// Removing both handlers stops the static MapMagic events from calling this object while
		// it is disabled.
		MapMagic.MapMagic.OnApplyCompleted -= OnApplyCompleted;
		MapMagic.MapMagic.OnGenerateStarted -= OnGenerateStarted;
	}
}
