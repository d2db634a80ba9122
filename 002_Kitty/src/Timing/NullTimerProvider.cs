using System;
using System.Collections.Generic;

namespace Kitty.Timing
{
	/// <summary>
	/// A not-so-effective ITimerProvider. Useful for ITimer consumers to instantiate with a default timer whilst maintaining invariants.
	/// </summary>
	public class NullTimerProvider : ITimerProvider
	{
		/// <summary>
		/// Every lookup and creation returns this one shared timer with id "INVALID".
		/// </summary>
		public NullTimerProvider(long defaultInterval)
		{
			timer = new NullTimer("INVALID", defaultInterval, false);
		}

		public void Dispose()
		{
			// After Dispose, Get, Create and Start return null.
			this.timer = null;
		}

		public void Update()
		{
		}

		public ITimer Get(string id)
		{
			return timer;
		}

		public ITimer Create(long interval, Action<String> completeCallback)
		{
			return timer;
		}

		public ITimer Start(string id, bool restart, Action<String> completeCallback)
		{
			return timer;
		}

		public void Destroy(string id)
		{
		}

		/// <summary>
		/// Holds no timers, so nothing is ever pruned.
		/// </summary>
		public int Prune(int maxTimersToPrune, HashSet<string> keysToPreserve)
		{
			return 0;
		}

		private NullTimer timer;
	}
}
