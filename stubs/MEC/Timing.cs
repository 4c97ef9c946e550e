// Stand-in for the MEC coroutine package: routines that yield floats, stepped once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
	/// <summary>
	/// A routine yields the Time.time at which to go on (WaitForSeconds gives one); a value at or
	/// before the current time means the next frame. The routines live on a hidden runner object
	/// made on first use, kept across scene loads, and made again if it has been destroyed (its
	/// routines go with it).
	/// </summary>
	public static class Timing
	{
		static Runner runner;
		static int lastId;

		public static CoroutineHandle RunCoroutine(IEnumerator<float> routine)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("Timing");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			Routine r = new Routine { body = routine, id = ++lastId };
			// Runs to its first yield at once, as StartCoroutine does.
			if (r.Step()) runner.routines.Add(r);
			return new CoroutineHandle(r.id);
		}

		public static float WaitForSeconds(float seconds) { return Time.time + seconds; }

		/// <summary>Stops the routine the handle names; the others go on.</summary>
		public static void KillCoroutines(CoroutineHandle handle)
		{
			if (runner == null) return;
			foreach (Routine r in runner.routines.ToArray())
			{
				if (r.id != handle.id) continue;
				r.killed = true;
				runner.routines.Remove(r);
			}
		}

		class Routine
		{
			public IEnumerator<float> body;
			public int id;
			public float resumeAt;
			public int steppedFrame;
			public bool killed;

			/// <summary>Runs to the next yield; false when the routine ended or threw (it is then dropped).</summary>
			public bool Step()
			{
				try
				{
					if (!body.MoveNext()) return false;
					resumeAt = body.Current;
					steppedFrame = Time.frameCount;
					return true;
				}
				catch (System.Exception e)
				{
					Debug.LogError("MEC: a coroutine threw and was dropped: " + e);
					return false;
				}
			}
		}

		class Runner : MonoBehaviour
		{
			public List<Routine> routines = new List<Routine>();

			void Update()
			{
				// Routines started during this loop wait for the next frame.
				foreach (Routine r in routines.ToArray())
				{
					if (r.killed || r.steppedFrame == Time.frameCount || Time.time < r.resumeAt) continue;
					if (!r.Step())
					{
						r.killed = true;
						routines.Remove(r);
					}
				}
			}
		}
	}
}
