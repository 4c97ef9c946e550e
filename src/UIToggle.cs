/*
 * A settings switch. Start reads the chosen setting into isOn and snaps the knob and colours to
 * match. Toggle works only in the SETTINGS state: it flips isOn, writes the value back to
 * Settings, plays a click, animates to the new look and then calls the overridable ToggleHandler
 * hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIToggle : MonoBehaviour {

	public enum ToggleType { GRAPHICS, MUSIC, SFX, INVERT }

	public bool disabled = false;
	public ToggleType toggleType;
	public Image toggleImage;

	public bool isOn;

	/// <summary>
	/// The knob's distance from the centre at rest, taken before any animation moves it.
	/// </summary>
	float knobX;

	// Use this for initialization
	void Start () {
		knobX = Mathf.Abs(toggleImage.rectTransform.anchoredPosition.x);

		if(disabled){
			Disable();
			return;
		}

		if(toggleType == ToggleType.GRAPHICS){
			// Graphics counts as on only when the quality level is 1.
			isOn = Settings.GetQuality() == 1;
		}else if (toggleType == ToggleType.MUSIC) {
			isOn = Settings.GetMusicOn();
		} else if (toggleType == ToggleType.SFX) {
			isOn = Settings.GetSFXOn();
		} else if (toggleType == ToggleType.INVERT) {
			isOn = Settings.GetInvertControlsOn();
		}

		StartCoroutine(UpdateGraphics(false));
	}

	void Disable(){
		Button button = GetComponent<Button>();
		GetComponent<Button>().interactable = false;
		GetComponentInParent<Text>().color = button.colors.disabledColor;
		toggleImage.color = button.colors.disabledColor;
	}

	protected virtual void ToggleHandler(){}


	public void Toggle() {
		if (Game.instance.state == Game.State.SETTINGS && !disabled) {
			isOn = !isOn;

			if (toggleType == ToggleType.GRAPHICS) {
				Settings.SetHighQualityOn(isOn);
			} else if (toggleType == ToggleType.MUSIC) {
				Settings.SetMusicOn(isOn);
			} else if (toggleType == ToggleType.SFX) {
				Settings.SetSFXOn(isOn);
			} else if (toggleType == ToggleType.INVERT) {
				Settings.SetInvertControlsOn(isOn);
			}
			Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);
			// Stopping the running animation first keeps two coroutines from moving the knob at
			// once when the switch is tapped quickly.
			StopAllCoroutines();
			StartCoroutine(UpdateGraphics(true));
            ToggleHandler();
		}
	}

	IEnumerator UpdateGraphics(bool animate){
		// The knob goes to +knobX when on and -knobX when off; the colours fade from the opposite
		// state's colour to the current one.
		float xPosition = knobX;
		if (!isOn){
			xPosition = -xPosition;
		}

		Vector2 origin 		 = toggleImage.rectTransform.anchoredPosition;
		Vector2 destination  = new Vector2(xPosition, toggleImage.rectTransform.anchoredPosition.y);

		Color originColor 	= !isOn ? Menu.HIGHLIGHT_COLOR : new Color(1,1,1,1);
		Color destinationColor = isOn ? Menu.HIGHLIGHT_COLOR : new Color(1,1,1,1);

		// Starting delta at 1 skips the loop, so a non-animated call just sets the end state; when
		// animated, delta grows by 4 per second, so the move takes about a quarter second.
		float delta = animate ? 0 : 1;

		// Colours go to every graphic under the parent, including inactive ones, except objects
		// named hitbox.
		MaskableGraphic[] allElements = transform.parent.GetComponentsInChildren<MaskableGraphic>(true);

		while(delta < 1){
			delta = Mathf.Clamp01(delta + Time.deltaTime * 4f);
			float ease = Menu.DefaultEase(delta);
			toggleImage.rectTransform.anchoredPosition = 	  (1 - ease) * origin + ease * destination;
			foreach(MaskableGraphic gObj in allElements){
				if(gObj.name != "hitbox"){
					gObj.color = (1 - ease) * originColor + ease * destinationColor;
				}
			}

			yield return null;
		}

		toggleImage.rectTransform.anchoredPosition = destination;
		foreach(MaskableGraphic gObj in allElements){
			if(gObj.name != "hitbox"){
				gObj.color = destinationColor;
			}
		}
	}
}
