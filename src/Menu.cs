/*
 * Drives the game's stacked UI panels: the playing bar, the moon area map above it, and the
 * settings above that. SetScreenPosition moves all three together by one y offset. Game events and
 * buttons start coroutines that ease that offset between fixed stops: playing 65, slided down 0,
 * menu -690 and settings -1380. Along the way the coroutines toggle the menu button, flag letters,
 * close and reset buttons. Escape is turned into the action that fits the current game state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class Menu : MonoBehaviour 
{
	public static Color WHITE_COLOR = new Color(1, 1, 1, 1f); 
	/// <summary>
	/// Marks the active button in the menu.
	/// </summary>
	public static Color HIGHLIGHT_COLOR = new Color(19f/255f, 142f/255f, 1, 1f);
	public static Color CRITICAL_COLOR = new Color(1, 0, 50f/255f, 1f);
	
	public Button menuCloseButton;
	public Button menuButton;
	public Image menuCloseButtonDownArrow;
	
	public Button resetButton;

	public Text pausedButtonText;
	public RectTransform menuParentRectTransform;
	public RectTransform menuParentMoonRectTransform;
	public RectTransform settingsParentRectTransform;
	public RectTransform timerParentRectTransform;
	
	public GameObject levelSetButtonObject;

	Canvas canvas;
	MoonUI moonUI;

	public GameObject baseUIObject;
	public GameObject timeObject;

	public const int REFERENCE_WIDTH = 800;
	public const int REFERENCE_HEIGHT = 690;

	public static float PLAYING_POSITON = 65;
	public static float SLIDED_DOWN_POSITON = 0;
	public static float MENU_POSITION = - REFERENCE_HEIGHT;
	public static float SETTINGS_POSITION = - REFERENCE_HEIGHT * 2;

	public const float TRANSITION_SPEED = 2;

	float buttonMenuDefaultHeight;

	bool menuOn;

	FlagLetterUI flagLetterUI;

	void Start()
	{
		canvas = GetComponent<Canvas>();
		moonUI = FindObjectOfType<MoonUI>();

		flagLetterUI = GetComponentInChildren<FlagLetterUI>(true);

		Game.OnPause += OnPause;
		
		Game.OnArrive += OnArrive;
		
		Game.OnReset += OnReset;

		Game.OnCameraPan += OnCameraPan;

		Game.OnCompleteLevel += OnCompleteLevel;

		SetScreenPosition(SLIDED_DOWN_POSITON);

		// Read before any slide changes the button's height, because the slides and reset restore
		// this value.
		buttonMenuDefaultHeight = menuButton.GetComponent<RectTransform>().sizeDelta.y;

		menuParentMoonRectTransform.gameObject.SetActive(false);
	}

	void OnCompleteLevel(Flag f, bool unlockNewArea)
	{
		flagLetterUI.gameObject.SetActive(true);
	}

	void OnCameraPan(bool start)
	{
		// Get all game objects with MaskableGraphic (text, images, etc.) inside minimap panel

		UnityEngine.UI.MaskableGraphic[] all = baseUIObject.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>(true);

		foreach (UnityEngine.UI.MaskableGraphic m in all)
		{
			// Hides every graphic in the base and time panels while the camera pans, and shows
			// them again when the pan ends.
			m.enabled = !start;
		}

		// Same with time
		all = timeObject.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>(true);
		
		foreach (UnityEngine.UI.MaskableGraphic m in all)
		{
			m.enabled = !start;
		}

		// A pan that hands back a stop at a flag (the arrival's) brings the stopped layout back.
		if (!start && Game.instance.state == Game.State.AT_FLAG)
		{
			OnReset(false);
		}
	}

	IEnumerator DummyRoutine()
	{
		yield return 0;
	}

	public void SlideToCompletedLevel()
	{
		menuButton.gameObject.SetActive(true);
		flagLetterUI.gameObject.SetActive(false);

		StartCoroutine(SlideUIMenu(true, true));
	}

	void OnArrive(Flag flag, bool isNewFlag)
	{
		menuButton.gameObject.SetActive(true);
		flagLetterUI.gameObject.SetActive(true);

		// Parked off screen during the pan; OnCameraPan puts them back when it ends.
		menuParentRectTransform.anchoredPosition = new Vector3(999999, 0, 0);
		menuParentMoonRectTransform.anchoredPosition = new Vector3(999999, 0, 0);
	}

	void OnPause(bool paused)
	{
		if(paused)
		{
			StartCoroutine(SlideUI(true));
		}
		else
		{
			StartCoroutine(SlideUI(false));
		}
	}

	void OnReset(bool userReset)
	{
		// Called when an outside force (not user) resets the game (time limit reached, wrong way).

		if (!userReset)
		{
			// SetScreenPosition writes x as 0, so this also brings back the panels that OnArrive
			// parked off screen.
			SetScreenPosition(SLIDED_DOWN_POSITON);
			
			// Restores the full button height, since resuming play shrinks the button to zero and
			// hides it.
			menuButton.GetComponent<RectTransform>().sizeDelta = new Vector2(menuButton.GetComponent<RectTransform>().sizeDelta.x, buttonMenuDefaultHeight);
			
			flagLetterUI.gameObject.SetActive(true);
			menuButton.gameObject.SetActive(true);
			
			pausedButtonText.text = "GO";
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape pauses while playing, opens or closes the menu when stopped, quits from the
			// menu or settings, and presses a dialog's third button.
			switch (Game.instance.state)
			{
				case Game.State.PLAYING:
					
					FindObjectOfType<Controls>().TogglePause();

					break;

				case Game.State.PAUSED:
				case Game.State.AT_FLAG:
					ToggleMenu();
					break;

				case Game.State.MENU:
				case Game.State.SETTINGS:
					Application.Quit();
					break;

				case Game.State.DIALOG:
					Dialog.instance.HitButton3();
					break;
			}
		}
	}

	/// <summary>
	/// When this method starts executing, it should start the sliding immediatly, even though Start haven't been called.
	/// </summary>
	IEnumerator SlideUI(bool slideIn)
	{		
		float t = 0;
		// Pausing moves the panels from 65 down to 0 and grows the menu button from zero to its
		// default height; resuming does the reverse.
		float origin = slideIn ? PLAYING_POSITON : SLIDED_DOWN_POSITON;
		float destination = !slideIn ? PLAYING_POSITON : SLIDED_DOWN_POSITON;
		

		// Hide other stuff
		if (!slideIn)
		{
			flagLetterUI.gameObject.SetActive(false);

			// Hide distances
			flagLetterUI.Show(false);
		}
		else
		{
			menuButton.gameObject.SetActive(true);
		}

		float originMenuButtonHeight = (slideIn ? 0 : buttonMenuDefaultHeight);
		float targetMenuButtonHeight = (slideIn ? buttonMenuDefaultHeight : 0);
		
		pausedButtonText.text = string.Empty;
		
		while (t < 1f)
		{
			// With TRANSITION_SPEED 2 each slide takes about half a second, and clamping makes the
			// last step land on t = 1 exactly.
			t = Mathf.Clamp01(t + Time.deltaTime * TRANSITION_SPEED);  

			float v = DefaultEase(t);

			menuButton.GetComponent<RectTransform>().sizeDelta = new Vector2(menuButton.GetComponent<RectTransform>().sizeDelta.x, ((1f - v) * originMenuButtonHeight + v * targetMenuButtonHeight));

			float currentY = (1f - v) * origin + v * destination;
			SetScreenPosition(currentY);
			
			yield return 0;
		}
		
		SetScreenPosition(destination);
		
		// When done

		if (slideIn)
		{
			flagLetterUI.gameObject.SetActive(true);

			flagLetterUI.Show(true);
		}
		else
		{
			menuButton.gameObject.SetActive(false);
		}

		// The button label reads STOP while playing and GO while paused.
		pausedButtonText.text = !slideIn ? "STOP" : "GO";
	}

	void OnDisable()
	{
		Game.OnPause -= OnPause;
		
		Game.OnArrive -= OnArrive;
		
		Game.OnReset -= OnReset;

		Game.OnCameraPan -= OnCameraPan;

		Game.OnCompleteLevel -= OnCompleteLevel;
	}

	public void ToggleMenu()
	{
		Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

		menuParentRectTransform.gameObject.SetActive(true);

		// The direction comes from the state before DoToggleMenu runs: in MENU the panels slide
		// back down, otherwise they slide up to the moon map.
		StartCoroutine(SlideUIMenu(!(Game.instance.state == Game.State.MENU), false));

		Game.instance.DoToggleMenu();
	}

	public void PickAreaShowDialog()
	{
		if (Game.instance.state != Game.State.MENU)
		{
			return;
		}
		
		Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

		// Checks run in order: out of reach, then locked, then current area, then already
		// completed. The first match picks the dialog, or loads the area directly.
		if (!moonUI.inRange)
		{
			Dialog.instance.ShowDialog(Dialog.TYPE.AREA_OUT_OF_REACH);
		}
		else if (!moonUI.freeOrPurchasedArea)
		{
			Dialog.instance.ShowDialog(Dialog.TYPE.AREA_LOCKED);
		}
		else if (moonUI.isCurrentArea)
		{
			// You should always have the ability to play the first level

			if (Settings.GetAreasCompletedOnPath() > 0)
			{
				Dialog.instance.ShowDialog(Dialog.TYPE.AREA_CURRENT);
			}
			else
			{
				Dialog.instance.ShowDialog(Dialog.TYPE.LOCKED_TO_FIRST);
			}
		}
		else if (Settings.GetAreaCompleted(Settings.GetLastLoadedAreaSeed()))
		{
			LoadSelectedArea();
		}
		else
		{
			Dialog.instance.ShowDialog(Dialog.TYPE.EXIT_LEVEL);
		}
	}

	public void LoadSelectedArea()
	{
		FindObjectOfType<MoonMarkers>().UpdateCurrentPosition();

		// Both panels are hidden before the area switch and the camera pan start.
		menuParentRectTransform.gameObject.SetActive(false);
		menuParentMoonRectTransform.gameObject.SetActive(false);
		
		Game.instance.SwitchArea(moonUI.coordinatesX, moonUI.coordinatesZ);
		
		FindObjectOfType<CameraController>().DoLevelLoadPan();
	}

	IEnumerator SlideUIMenu(bool slideIn, bool lockToMenu)
	{
		Debug.Log("Slide UI Menu.");

		menuButton.GetComponent<RectTransform>().sizeDelta = new Vector2(menuButton.GetComponent<RectTransform>().sizeDelta.x, buttonMenuDefaultHeight);

		if (slideIn)
		{			
			// A completed level locks the player to the menu: the level set button is highlighted,
			// and close and reset stay hidden after the slide.
			if (lockToMenu)
			{
				levelSetButtonObject.GetComponent<Image>().color = HIGHLIGHT_COLOR;
				levelSetButtonObject.GetComponentInChildren<Text>().color = HIGHLIGHT_COLOR;

				menuCloseButton.gameObject.SetActive(false);
				resetButton.gameObject.SetActive(false);
			}
			else
			{
				menuCloseButton.GetComponent<Image>().color = HIGHLIGHT_COLOR;
				menuCloseButtonDownArrow.color = HIGHLIGHT_COLOR;

				levelSetButtonObject.GetComponent<Image>().color = WHITE_COLOR;
				levelSetButtonObject.GetComponentInChildren<Text>().color = WHITE_COLOR;
			}
			
			flagLetterUI.gameObject.SetActive(false);

			settingsParentRectTransform.gameObject.SetActive(true);
			menuParentMoonRectTransform.gameObject.SetActive(true);
		}

		pausedButtonText.text = "GO";
		
		float t = 0;
		float origin = slideIn ? SLIDED_DOWN_POSITON : MENU_POSITION;
		float destination = !slideIn ? SLIDED_DOWN_POSITON : MENU_POSITION;
			
		while (t < 1f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * TRANSITION_SPEED);  
			
			float v = DefaultEase(t);
			
			float currentY = (1f - v) * origin + v * destination;
			SetScreenPosition(currentY);
			
			yield return 0;
		}

		// baseUIObject is switched on once the slide finishes, in either direction.
		baseUIObject.SetActive(true);

		SetScreenPosition(destination);
				
		// When done


		if (!slideIn)
		{
			flagLetterUI.gameObject.SetActive(true);
			
			// Turn off settings
			settingsParentRectTransform.gameObject.SetActive(false);
			menuParentMoonRectTransform.gameObject.SetActive(false);
		}
		else if (!lockToMenu)
		{	
			menuCloseButton.gameObject.SetActive(true);
			resetButton.gameObject.SetActive(true);
		}
	}

	public void ShowResetFlagDialog()
	{
		if (Game.instance.state != Game.State.MENU)
		{
			return;
		}

		Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

		Dialog.instance.ShowDialog(Dialog.TYPE.RESET_FLAG);
	}

	public static float DefaultEase(float v)
	{
		return EasingCurves.easeInOutCirc(0, 1, v);
	}

	public void ToggleSettings()
	{
		Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

		StartCoroutine(SlideSettings(!(Game.instance.state == Game.State.SETTINGS)));

		Game.instance.DoToggleSettings();
	}

	public void SetScreenPosition(float yPos)
	{
		menuParentRectTransform.anchoredPosition = new Vector2(0, yPos);
		// Each panel sits one reference height above the previous one. At MENU_POSITION (-690) the
		// moon panel lands at 0 and settings at 690; at SETTINGS_POSITION, settings lands at 0.
		// The timer follows only downward, staying at 0 for the playing position of 65.
		menuParentMoonRectTransform.anchoredPosition = new Vector2(0, yPos + REFERENCE_HEIGHT);
		settingsParentRectTransform.anchoredPosition = new Vector2(0, yPos + 2*REFERENCE_HEIGHT);
		timerParentRectTransform.anchoredPosition = new Vector2(0, Mathf.Min(0, yPos));
	}

	IEnumerator SlideSettings(bool slideIn)
	{
		float t = 0;
		// Starts from the current offset rather than a fixed stop, so the slide continues from
		// wherever the panels are.
		float origin = menuParentRectTransform.anchoredPosition.y;
		float destination = !slideIn ? MENU_POSITION : SETTINGS_POSITION;
				
		while (t < 1f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * TRANSITION_SPEED);  
			
			float v = DefaultEase(t);
			
			float currentY = (1f - v) * origin + v * destination;
			SetScreenPosition(currentY);
			
			yield return 0;
		}

		SetScreenPosition(destination);
		
		// Show / hide moon
		if (slideIn)
		{
			// The moon panel is hidden once settings cover the screen, and shown again on return
			// to the menu.
			menuParentMoonRectTransform.gameObject.SetActive(false);
		}
		else
		{
			menuParentMoonRectTransform.gameObject.SetActive(true);
		}
	}
}
