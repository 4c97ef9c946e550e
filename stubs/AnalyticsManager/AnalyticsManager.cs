// Stand-in for the analytics service: it records the events the game reports, and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;

	/// <summary>The names of the events reported so far, in order.</summary>
	public List<string> events = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void ArriveOnTutorialTrigger1()
	{
		Record("ArriveOnTutorialTrigger1");
	}

	public void ArriveOnTutorialTrigger2()
	{
		Record("ArriveOnTutorialTrigger2");
	}

	void Record(string eventName)
	{
		events.Add(eventName);
		Debug.Log("Analytics event: " + eventName);
	}
}
