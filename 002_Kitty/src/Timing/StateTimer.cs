using System;
using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.Timing
{
	/// <summary>
	/// Represents a Timer that's persisted and can be reconstructed.
	/// Unlike other ITimers, this timer does not Update when it's paused.
	/// The network state serves as the THE single source of truth.
	/// </summary>
	public class StateTimer : ITimer
	{
		/// <summary>
		/// Construct a Timer from some state -- a serialized Timer presumably.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="state"></param>
		public StateTimer(string id, IDictionary<string, object> state)
		{
			// The dictionary is the timer's state; it is read and written in place, so the owner
			// sees every change.
			this.state = state;

			Id = id;
		}

		/// <summary>
		/// Construct a Timer, initialized to a particular state.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="interval"></param>
		/// <param name="state"></param>
		public StateTimer(string id, long interval, IDictionary<string, object> state) : this(id, state)
		{
			// Negative intervals clamp to 0. A new timer starts paused until Start is called.
			Interval = Math.Max(interval, 0L);
			Paused = true;
		}

		public void Dispose()
		{
			state = null;
		}

		public void Update()
		{
			if (IsComplete || Paused) return;
			
			// Completion is noticed only when Update runs, and Complete fires once because
			// IsComplete then blocks repeats.
			if (TimeRemaining <= 0L)
			{
				IsComplete = true;
				Complete(Id);
			}
		}

		public void Start(bool restart)
		{
			if (restart)
			{
				// Only a restart resets the start time and clears completion; otherwise a paused
				// timer resumes where it stopped. A paused timer's pause time is reset too, so the
				// unpause below adds no paused span.
				StartTs = ServerTimestampManager.NowTimestampMS;
				if (Paused) PausedTs = StartTs;
				IsComplete = false;
			}

			Paused = false;
			// Update runs at once so a timer already past its interval completes during Start.
			Update();
		}

		#region Properties

		public event Action<String> Complete = delegate { };

		public string Id { get; private set; }

		private const string INTERVAL_KEY_SECONDS = "intervalSeconds";
		private const string INTERVAL_KEY = "i";

		public long Interval
		{
			// Opt<long>(INTERVAL_KEY_SECONDS, 0L) * 1000L is for backwards compatibility
			get { return Data.Opt(state, INTERVAL_KEY, Data.Opt(state, INTERVAL_KEY_SECONDS, 0L) * 1000L); }
			// Always written in milliseconds under the short key, which takes priority over the
			// seconds key when read.
			set { Data.Set(state, INTERVAL_KEY, value); }
		}

		public long TimeElapsed
		{
			get
			{

				// While paused, elapsed time is frozen at the pause moment.
				long now = Paused ? PausedTs : ServerTimestampManager.NowTimestampMS;
				return now - StartTs;
			}
		}

		public long TimeRemaining
		{
			get { return Interval - TimeElapsed; }
		}

		private const string PAUSED_KEY = "paused";

		public bool Paused
		{
			get { return Data.Opt(state, PAUSED_KEY, false); }

			set
			{
				// Completed timers ignore pause changes.
				if (Paused != value && !IsComplete)
				{
					if (value)
					{
						PausedTs = ServerTimestampManager.NowTimestampMS;
						Data.Set(state, PAUSED_KEY, true);
					}
					else
					{
						// Shift the start forward by the paused span so it isn't counted. Paused
						// at 5000 ms, resumed at 8000 ms: start moves 3000 ms later.
						StartTs = StartTs + (ServerTimestampManager.NowTimestampMS - PausedTs);
						
						Data.Del(state, PAUSED_KEY);
						Data.Del(state, PAUSED_TS_KEY);
					}
				}
			}
		}

		private const string COMPLETED_KEY = "completed";

		public bool IsComplete
		{
			get { return Data.Opt(state, COMPLETED_KEY, false); }
			private set {Data.Set(state, COMPLETED_KEY, value); }
		}

		private const string START_TS_KEY_SECONDS = "startTS";
		private const string START_TS_KEY = "s";

		private long StartTs
		{
			//Opt<long>(START_TS_KEY_SECONDS, 0L) * 1000L is for backwards compatibility
			get { return Data.Opt(state, START_TS_KEY, Data.Opt(state, START_TS_KEY_SECONDS, 0L) * 1000L); }
			set { Data.Set(state, START_TS_KEY, value); }
		}

		private const string PAUSED_TS_KEY_SECONDS = "pausedTS";
		private const string PAUSED_TS_KEY = "p";

		private long PausedTs
		{
			//Opt<long>(PAUSED_TS_KEY_SECONDS, 0L) * 1000L is for backwards compatibility
			get { return Data.Opt(state, PAUSED_TS_KEY, Data.Opt(state, PAUSED_TS_KEY_SECONDS, 0L) * 1000L); }
			set { Data.Set(state, PAUSED_TS_KEY, value); }
		}

		#endregion

		private IDictionary<string, object> state;
	}
}
