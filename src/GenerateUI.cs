/*
 * Animates a "Generating terrain" label with a spinner character that advances every 0.3 seconds,
 * one full turn per 1.2 seconds, until the object is disabled or destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GenerateUI : MonoBehaviour 
{
	Text text;

	void Start()
	{
		text = GetComponent<Text>();
		StartCoroutine(Animate());
	}

	IEnumerator Animate()
	{
		while(true)
		{
			text.text = "Generating terrain |";
			yield return new WaitForSeconds(0.3f);
			text.text = "Generating terrain /";
			yield return new WaitForSeconds(0.3f);
			text.text = "Generating terrain -";
			yield return new WaitForSeconds(0.3f);
			text.text = "Generating terrain \\";
			yield return new WaitForSeconds(0.3f);
		}
	}
}
