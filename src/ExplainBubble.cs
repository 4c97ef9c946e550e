/*
 * A hint bubble that opens on tap. ShowBubble starts a single ShowRoutine, which scales the bubble
 * up from zero, shows the text and waits, then scales it back down and hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExplainBubble : MonoBehaviour 
{
	Text text;
	Image image;

	Vector3 originalScale;

	bool visible;

	float wait = 3;

	void Start () 
	{
		originalScale = transform.localScale;

		text = GetComponentInChildren<Text>();
		image = GetComponent<Image>();

		text.enabled = false;
		image.enabled = false;
	}

	public void ShowBubble ()
	{
		Debug.Log("Show bubble.");
		Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

		if (!visible)
		{
			StartCoroutine(ShowRoutine());
		}
		else
		{
			// Ends the running routine's wait loop early, which closes the open bubble.
			wait = 0;
		}
	}

	IEnumerator ShowRoutine()
	{
		visible = true;
		image.enabled = true;

		float t = 0;

		// Animate it to fade into center
		while(t < 1f)
		{
			t += Time.deltaTime * 3f;
			
			float v = EasingCurves.easeInOutQuint(0f, 1f, t);
			
			transform.localScale = (1f - v) * Vector3.zero + v * originalScale;			
			
			yield return 0;
		}

		text.enabled = true;

		wait = 5;

		// The loop runs while wait is above 1, so an untouched bubble stays open for about 4
		// seconds; any click ends the wait.
		while (wait > 1)
		{
			wait -= Time.deltaTime;

			if (Input.GetMouseButtonDown(0))
			{				
				wait = 0;
			}

			yield return 0;
		}

		// Animate it to fade away
		while(t > 0f)
		{
			t -= Time.deltaTime * 3f;
			
			float v = EasingCurves.easeInOutQuint(0f, 1f, t);
			
			transform.localScale = (1f - v) * Vector3.zero + v * originalScale;			
			
			yield return 0;
		}

		text.enabled = false;
		image.enabled = false;

		visible = false;
	}
}
