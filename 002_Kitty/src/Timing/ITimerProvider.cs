/*
 * Contract for a registry of timers keyed by string id that creates, looks up, starts, destroys
 * and bulk-prunes them, and ticks them all through Update.
 */
using System;
using System.Collections.Generic;

namespace Kitty.Timing
{
	public interface ITimerProvider : IDisposable
	{
		void Update();
		ITimer Get(string id);
		ITimer Create(long interval, Action<string> completeCallback);
		ITimer Start(string id, bool restart, Action<string> completeCallback);
		void Destroy(string id);
		int Prune(int maxTimersToPrune, HashSet<string> keysToPreserve);
	}
}
