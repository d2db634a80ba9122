using System;

namespace Kitty.Timing
{
	/// <summary>
	/// A not-so-effective ITimer. Useful for ITimerProviders to return when one can't be fetched whilst maintaining invariants.
	/// </summary>
	public class NullTimer : ITimer
	{
		/// <summary>
		/// Keeps the given values fixed; it never counts down or changes state.
		/// </summary>
		public NullTimer(string id, long interval, bool isComplete)
		{
			Id = id;
			this.interval = interval;
			IsComplete = isComplete;
		}

		// We'll never raise Complete events
		public event Action<String> Complete
		{
			add { }
			remove { }
		}

		// Nothing to dispose
		public void Dispose()
		{
			
		}

		// Nothing to Update
		public void Update()
		{
			
		}

		// Nothing to Start
		public void Start(bool restart)
		{
			
		}

		#region Properties

		public string Id { get; private set; }

		public long Interval
		{
			get { return interval; }
			set { /* Null timers don't support set */ }
		}

		/// <summary>
		/// Always reports the full interval left and zero elapsed.
		/// </summary>
		public long TimeRemaining { get { return Interval; } }

		public long TimeElapsed { get { return 0L; } }

		/// <summary>
		/// Stored but has no effect on anything.
		/// </summary>
		public bool Paused { get; set; }

		public bool IsComplete { get; private set; }

		#endregion

		private long interval;
	}
}
