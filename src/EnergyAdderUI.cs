/*
 * Shows, and then pays out, the energy earned by the board's time off the ground. Update copies
 * the board's airborne distance into savedNotGroundedDistance and redraws the label and fill
 * circle. Landing, a touch, or SendOffGate sets running false and starts Animation: it adds the
 * capped energy, flies the widget to the energy bar and destroys it. Discard shrinks the widget
 * away with no payout. Init must run before Update, because it supplies the board and bar and
 * subscribes the handlers that OnDisable removes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnergyAdderUI : MonoBehaviour
{
	Board board;
	public Text addEnergyText;
	public Image addEnergyCircle;
	public Image addEnergyCircleExtra;

	Transform energyBarTransform;

	public bool running = true;
	float savedNotGroundedDistance;

	public void Init(Board board, Transform energyBarTransform)
	{
		this.board = board;

		this.energyBarTransform = energyBarTransform;

		addEnergyCircleExtra.enabled = false;

		Controls.OnStartTouch += OnStartTouch;
		
		Game.OnPause += OnPause;
		
		Game.OnArrive += OnArrive;

		Game.OnCompleteLevel += OnCompleteLevel;

		Game.OnGameOver += OnGameOver;
		// Starting value shown until Update reads the first airborne distance.
		savedNotGroundedDistance = 11;
		
		UpdateUI();
	}

	void OnGameOver()
	{
		
	}

	void OnCompleteLevel(Flag f, bool unlockNewArea)
	{
		// Destroying the object also runs OnDisable, which unsubscribes every handler.
		Destroy (gameObject);
	}
	
	void OnArrive (Flag flag, bool isNewFlag)
	{
		Destroy (gameObject);
	}

	void OnPause(bool paused)
	{
		Destroy (gameObject);
	}

	void Update()
	{
		if (!running)
		{
			return;
		}

		// If hit ground
		if (board.notGroundedDistance == 0)
		{
			// SendOff clears running, so landing pays out only once; the saved value still holds
			// the last nonzero airborne distance.
			SendOff (0);
		}
		else
		{
			savedNotGroundedDistance = board.notGroundedDistance;
			UpdateUI();
		}
	}

	void OnStartTouch()
	{
		if (running)
		{
			// By touching the screen now, we add a bit more energy!
			
			// Time window is 2 seconds
			
			float f = Mathf.Clamp(2f - board.GetDistanceToGround(), 0, 2f) / 2f;
			
			// The extra is the saved distance scaled by f: a touch 2 or more above the ground adds
			// nothing, one right at landing doubles the payout.
			float extra = savedNotGroundedDistance * f;
			
			SendOff(extra);
		}
	}

	public void SendOffGate(float amount)
	{
		savedNotGroundedDistance = amount;
		UpdateUI();
		running = false;
		StartCoroutine(Animation(0));
	}

	public void Discard()
	{
		running = false;
		StartCoroutine(DiscardAnimation());
	}

	public void SendOff(float extra)
	{
		running = false;

		StartCoroutine(Animation(extra));
	}

	IEnumerator DiscardAnimation()
	{
		float t = 0;

		Vector3 origin = transform.position;
		Vector3 destination = new Vector3(transform.position.x, 0f, 0f);

		Vector3 originScale = transform.localScale;
		
		while (t < 1f)
		{
			t += Time.deltaTime * 2;  
			
			float v = EasingCurves.easeInQuart(0f, 1f, t);
			
			transform.position = (1f - v) * origin + v * destination;
			transform.localScale = (1f - v) * originScale;
			
			yield return 0;
		}

		// Destroy object when done
		Destroy (gameObject);
	}

	IEnumerator Animation(float extra)
	{
		float t = 0;

		// Energy is granted at once, before any animation, and the cap at
		// MAX_NOT_GROUNDED_DISTANCE includes the extra.
		float energy = Mathf.Min(savedNotGroundedDistance + extra, EnergyAdder.MAX_NOT_GROUNDED_DISTANCE);

		Energy.instance.Add(energy);
		
		if (extra > 0)
		{
			// Show extra stuff
			savedNotGroundedDistance += extra;
			UpdateUI();
		}

		// Holds the final number on screen for half a second before the circles hide; t rises at
		// twice the frame time, so the flight that follows also lasts about half a second.
		yield return new WaitForSeconds(0.5f);
		
		addEnergyCircle.enabled = false;
		addEnergyCircleExtra.enabled = false;
		
		// Animate
		
		Vector3 origin = transform.position;
		Vector3 destination = energyBarTransform.position;

		Vector3 originScale = transform.localScale;
		
		while (t < 1f)
		{
			t += Time.deltaTime * 2;  
			
			float v = EasingCurves.easeInQuart(0f, 1f, t);
			
			transform.position = (1f - v) * origin + v * destination;
			transform.localScale = (1f - v) * originScale;
			
			yield return 0;
		}


		// Destroy object when done
		Destroy (gameObject);
	}

	void UpdateUI()
	{
		float d = DistanceToEnergy (savedNotGroundedDistance);

		// The label is the fill fraction times 360, so 0.5 reads 180; the circle is also rotated
		// by 180 times its fill, in degrees.
		addEnergyText.text = string.Empty + Mathf.Round(d * 360);

		// UI
		addEnergyCircle.fillAmount = d;
		addEnergyCircle.rectTransform.localEulerAngles = new Vector3(0, 0, addEnergyCircle.fillAmount * 180);
	}

	/// <summary>
	/// Ranges valie from 0 (bad) to 1 (best).
	/// </summary>
	float DistanceToEnergy(float f)
	{
		if (f == 0)
		{
			return 0;
		}
		else
		{
			f = Mathf.Min(f, EnergyAdder.MAX_NOT_GROUNDED_DISTANCE);
			
			// 10 is given for free
			
			return (f - EnergyAdder.MIN_NOT_GROUNDED_DISTANCE) / 230f;
		}
	}

	void OnDisable()
	{
		Controls.OnStartTouch -= OnStartTouch;
		
		Game.OnPause -= OnPause;
		
		Game.OnArrive -= OnArrive;
		
		Game.OnCompleteLevel -= OnCompleteLevel;
		
		Game.OnGameOver -= OnGameOver;
	}
}
