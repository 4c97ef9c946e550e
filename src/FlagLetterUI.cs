/*
 * Lays out one letter per world flag in a centred row, showing the flag's letter once it is
 * visited and a dot otherwise. Init runs on the first enable. Arriving at a new flag runs
 * HighlightRoutine, which swaps that letter back to a dot and then reveals the letter with a
 * pulse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FlagLetterUI : MonoBehaviour
{
	public GameObject flagLetterPrefab;

	Text[] flagLetterTexts;

	const float X_DISTANCE = 50;

	bool initialized;

	void Start()
	{
		Game.OnArrive += OnArrive;

		Debug.Log("Add ARRIVE");
	}

	void Init()
	{
		flagLetterTexts = new Text[World.instance.allFlags.Length];
		
		for (int i = 0; i < World.instance.allFlags.Length; i++)
		{
			GameObject go = Instantiate(flagLetterPrefab);
			flagLetterTexts[i] = go.GetComponent<Text>();
			
			flagLetterTexts[i].text = World.instance.allFlags[i].visited ? World.instance.allFlags[i].flagLetter : "·";
			
			// Position out
			
			go.transform.SetParent(transform, false);
			
			RectTransform rect = go.GetComponent<RectTransform>();
			// Centres the row: with 5 flags the first x is -(50 * 4) * 0.5 = -100, giving -100,
			// -50, 0, 50 and 100.
			float xPos = -(X_DISTANCE * (World.instance.allFlags.Length - 1)) * 0.5f + X_DISTANCE * i;
			
			rect.anchoredPosition = new Vector3(xPos, 0, 0);
		}

		initialized = true;
	}

	void OnArrive(Flag flag, bool isNewFlag)
	{
		Debug.Log(isNewFlag);

		if (isNewFlag == true)
		{
			Debug.Log("Highlight flag letter.");

			int flagToHighlightIndex = -1;
			for (int i = 0; i < World.instance.allFlags.Length; i++)
			{
				if (World.instance.allFlags[i] == flag)
				{
					flagToHighlightIndex = i;
					break;
				}
			}

			// Each routine keeps its own index, so a second arrival during the highlight runs
			// beside the first.
			StartCoroutine(HighlightRoutine(flagToHighlightIndex));
		}
	}

	IEnumerator HighlightRoutine(int index)
	{
		float t = 0;

		flagLetterTexts[index].text = "·";
		yield return new WaitForSeconds(0.5f);

		Vector3 defaultScale = flagLetterTexts[index].transform.localScale;

		flagLetterTexts[index].text = World.instance.allFlags[index].flagLetter;

		while (t < 1f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime);

			// The sine term is 0 at t = 0, 1 at t = 0.5 and back to 0 at t = 1, so the letter
			// grows to twice its size and returns within one second.
			Vector3 scale = defaultScale * (1 + (Mathf.Sin((t + 3f / 4f)*Mathf.PI * 2) * 0.5f + 0.5f));

			flagLetterTexts[index].transform.localScale = scale;

			yield return 0;
		}

		flagLetterTexts[index].transform.localScale = defaultScale;
	}

	public void Show(bool b)
	{
		Debug.Log("Show flag letters: " + b);

		for (int i = 0; i < flagLetterTexts.Length; i++)
		{
			flagLetterTexts[i].enabled = b;
		}

		if (b)
		{
			for (int i = 0; i < World.instance.allFlags.Length; i++)
			{		
				flagLetterTexts[i].color = new Color(1, 1, 1, 1f);

				flagLetterTexts[i].text = World.instance.allFlags[i].visited ? World.instance.allFlags[i].flagLetter : "·";
			}
		}
	}

	void OnEnable()
	{
		if(!initialized)
		{
			Init();
		}

		Show(true);
	}

	void OnDestroy()
	{
		// The handler stays registered while the object is inactive and is removed only here.
		Game.OnArrive -= OnArrive;
		Debug.Log("Remove ARRIVE");
	}
}
