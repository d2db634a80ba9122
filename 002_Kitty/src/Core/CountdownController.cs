/*
 * Runs timed countdowns from one lazily created scene object. CreateCountdown stores an end time
 * and two callbacks under a key, and each Unity Update compares every end time with the
 * now-callback's time. While time remains it reports the remaining span; once none remains it
 * drops the countdown and fires its completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Countdowns to an end time, keyed by any object; each frame they report the time left, read
	/// against the now-callback, and complete once it reaches zero.
	/// </summary>
	public class CountdownController : MonoBehaviour
	{
		public delegate void UpdateTimeDelegate(object key, TimeSpan remaining);

		private class Countdown
		{
			public DateTime End;
			public UpdateTimeDelegate OnUpdate;
			public Action<object> OnComplete;
		}

		private static CountdownController instance;

		private readonly Dictionary<object, Countdown> countdowns = new Dictionary<object, Countdown>();
		private Func<DateTime> nowCallback = () => DateTime.UtcNow;

		public static CountdownController Instance
		{
			get
			{
				if (instance == null)
				{
					// The first access to Instance creates the GameObject. DestroyCountdown and
					// IsCountdownActive read the field directly and never create it.
					instance = new GameObject("CountdownController").AddComponent<CountdownController>();
				}
				return instance;
			}
		}

		public void SetNowCallback(Func<DateTime> callback)
		{
			// Replaces the clock, which defaults to UtcNow. End times passed to CreateCountdown
			// must be on the same clock.
			nowCallback = callback;
		}

		/// <summary>
		/// Replaces any countdown under the same key.
		/// </summary>
		public static void CreateCountdown(object key, DateTime end, UpdateTimeDelegate onUpdate, Action<object> onComplete)
		{
			Instance.countdowns[key] = new Countdown { End = end, OnUpdate = onUpdate, OnComplete = onComplete };
		}

		public static void DestroyCountdown(object key)
		{
			if (instance != null)
			{
				instance.countdowns.Remove(key);
			}
		}

		public static bool IsCountdownActive(object key)
		{
			return instance != null && instance.countdowns.ContainsKey(key);
		}

		void Update()
		{
			DateTime now = nowCallback();
			// Iterates a snapshot because callbacks may create or destroy countdowns. The check
			// below skips entries removed or replaced since the snapshot, such as a key re-created
			// by an earlier callback in this frame.
			foreach (KeyValuePair<object, Countdown> pair in new List<KeyValuePair<object, Countdown>>(countdowns))
			{
				Countdown countdown;
				if (!countdowns.TryGetValue(pair.Key, out countdown) || countdown != pair.Value)
				{
					continue;
				}
				TimeSpan remaining = countdown.End - now;
				// Only a strictly positive span keeps a countdown running. With the end ten
				// seconds away and seven seconds gone, OnUpdate gets 3 s; at exactly zero the
				// countdown completes.
				if (remaining > TimeSpan.Zero)
				{
					if (countdown.OnUpdate != null)
					{
						countdown.OnUpdate(pair.Key, remaining);
					}
				}
				else
				{
					// Removed before OnComplete, so the callback can start a new countdown under
					// the same key without it being deleted.
					countdowns.Remove(pair.Key);
					if (countdown.OnComplete != null)
					{
						countdown.OnComplete(pair.Key);
					}
				}
			}
		}
	}
}
