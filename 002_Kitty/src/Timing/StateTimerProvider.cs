/*
 * Serves timers whose state lives in a caller-supplied map from each id to that timer's own state
 * dictionary, and wraps an entry in a StateTimer only when it is first asked for. Timers is the
 * shared map and the private cache holds the live wrappers. Get rebuilds a wrapper from saved
 * state, Create adds an entry and a wrapper together, Destroy removes both, and Update ticks only
 * the cached wrappers.
 */
using System;
using System.Collections.Generic;

namespace Kitty.Timing
{
	/// <summary>
	/// StateTimers kept in a state map (timer id → timer state).
	/// </summary>
	public class StateTimerProvider : ITimerProvider
	{
		private readonly Dictionary<string, StateTimer> timers = new Dictionary<string, StateTimer>();

		public StateTimerProvider(IDictionary<string, object> timersState)
		{
			Timers = timersState;
		}

		public IDictionary<string, object> Timers { get; private set; }

		public void Dispose()
		{
			timers.Clear();
		}

		public void Update()
		{
			// Loops over a copy so that code run inside a timer's Update, such as a handler
			// calling Destroy, can change the cache without breaking the loop.
			foreach (StateTimer timer in new List<StateTimer>(timers.Values))
			{
				timer.Update();
			}
		}

		/// <summary>Null when the state has no such timer.</summary>
		public ITimer Get(string id)
		{
			StateTimer timer;
			// On a cache miss a wrapper is built only if the state map has the id; otherwise timer
			// keeps its out default and null is returned.
			if (!timers.TryGetValue(id, out timer) && Timers.ContainsKey(id))
			{
				timers[id] = timer = new StateTimer(id, (IDictionary<string, object>)Timers[id]);
			}
			return timer;
		}

		/// <summary>A new paused timer with a fresh id.</summary>
		public ITimer Create(long interval, Action<string> completeCallback)
		{
			string id = Guid.NewGuid().ToString();
			Dictionary<string, object> state = new Dictionary<string, object>();
			Timers[id] = state;
			StateTimer timer = new StateTimer(id, interval, state);
			timer.Complete += completeCallback;
			timers[id] = timer;
			return timer;
		}

		public ITimer Start(string id, bool restart, Action<string> completeCallback)
		{
			ITimer timer = Get(id);
			if (timer != null)
			{
				timer.Complete += completeCallback;
				timer.Start(restart);
			}
			return timer;
		}

		public void Destroy(string id)
		{
			StateTimer timer;
			if (timers.TryGetValue(id, out timer))
			{
				timer.Dispose();
				timers.Remove(id);
			}
			Timers.Remove(id);
		}

		/// <summary>Destroys up to maxTimersToPrune completed timers not in keysToPreserve.</summary>
		public int Prune(int maxTimersToPrune, HashSet<string> keysToPreserve)
		{
			int pruned = 0;
			// Copies the keys because Destroy edits Timers during the loop; a limit of 0 or less
			// prunes nothing.
			foreach (string id in new List<string>(Timers.Keys))
			{
				if (pruned >= maxTimersToPrune)
				{
					break;
				}
				ITimer timer = Get(id);
				if (timer.IsComplete && (keysToPreserve == null || !keysToPreserve.Contains(id)))
				{
					Destroy(id);
					pruned++;
				}
			}
			return pruned;
		}
	}
}
