using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Runs callbacks after a delay on the frame clock. Callbacks are matched by delegate equality.
	/// </summary>
	public static class DelayedCallController
	{
		private class DelayedCall
		{
			public Action Callback;
			public float Remaining;
		}

		// Ticks the calls; lives on its own object, so a reset of the scene drops pending calls.
		private class Runner : MonoBehaviour
		{
			public readonly List<DelayedCall> Calls = new List<DelayedCall>();

			void Update()
			{
				float elapsed = Time.deltaTime;
				foreach (DelayedCall call in Calls.ToArray())
				{
					if (!Calls.Contains(call))
					{
						continue;
					}
					call.Remaining -= elapsed;
					if (call.Remaining <= 0)
					{
						Calls.Remove(call);
						call.Callback();
					}
				}
			}
		}

		private static Runner runner;

		/// <summary>
		/// Without allowDuplicates, a callback that is already pending is not scheduled again.
		/// </summary>
		public static void DelayCall(float seconds, Action callback, bool allowDuplicates = false)
		{
			if (runner == null)
			{
				runner = new GameObject("DelayedCallController").AddComponent<Runner>();
			}
			if (!allowDuplicates && runner.Calls.Exists(c => c.Callback == callback))
			{
				return;
			}
			runner.Calls.Add(new DelayedCall { Callback = callback, Remaining = seconds });
		}

		/// <summary>
		/// Cancels every pending call of this callback.
		/// </summary>
		public static void CancelCall(Action callback)
		{
			if (runner != null)
			{
				runner.Calls.RemoveAll(c => c.Callback == callback);
			}
		}
	}
}
