/*
 * Contract for a polled timer: callers tick it with Update, start or restart it, pause it, and
 * listen for Complete.
 */
using System;

namespace Kitty.Timing
{
	public interface ITimer : IDisposable
	{
		event Action<string> Complete;

		void Update();
		void Start(bool restart);

		string Id { get; }
		long Interval { get; set; }
		long TimeRemaining { get; }
		long TimeElapsed { get; }
		bool Paused { get; set; }
		bool IsComplete { get; }
	}
}
