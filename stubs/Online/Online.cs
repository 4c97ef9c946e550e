// Stand-in for the game's server: it answers from the area completion times it holds, and connects nowhere.
using System.Collections.Generic;
using UnityEngine;

public class Online : MonoBehaviour
{
	public static Online instance;

	/// <summary>When each area was last completed, keyed x * 1000 + z as the area seeds are. Empty unless given.</summary>
	public Dictionary<int, System.DateTime> completeTimes = new Dictionary<int, System.DateTime>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>Whole hours since the area at x,z was last completed, or -1 when it never was.</summary>
	public int GetCompleteTimes(int x, int z, out string text)
	{
		System.DateTime time;
		if (!completeTimes.TryGetValue(x * 1000 + z, out time))
		{
			text = "not completed yet";
			return -1;
		}
		// A local or UTC time both work; an unspecified one counts as local.
		int hours = Mathf.Max(0, (int)(System.DateTime.UtcNow - time.ToUniversalTime()).TotalHours);
		text = "completed " + hours + (hours == 1 ? " hour ago" : " hours ago");
		return hours;
	}
}
