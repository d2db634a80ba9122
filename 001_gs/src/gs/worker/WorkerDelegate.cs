using System;
using UnityEngine;

namespace gs.worker
{
	/// <summary>
	/// Handler prototype for the "Dispatch" event. This event indicates to our underlying
	/// will be sent from our system to whomever is registered for this event. This is
	/// a cross-thread messaging system that happens to be being run within a Unity Thread
	/// (see BackgroundWorkerThreadPool) but is design to be portable to any other system.
	/// </summary>
	public delegate void WorkerDelegateEvent(System.Object sender, string args);

	/// <summary>
	/// This class allows for work to be inserted into a queue encapsulating the drawable
	/// The work queue is managed, and will result in the sender being called by the
	/// critical section to obtain work within the hasWork method.
	/// </summary>
	public interface WorkerDelegate {
		// Event to be raised when there is a "Message" to be dispatched
		event WorkerDelegateEvent Dispatch;

		/// <summary>
		/// This delegate is called when work is to be obtained.
		/// </summary>
		/// <returns><c>true</c>, if work was obtained, <c>false</c> otherwise.</returns>
		/// <param name="worker">Worker.</param>
		Boolean hasWork (Worker worker);

		// This function is callback with the assumed current working array
		void doWork (Worker worker);

		/// <summary>
		/// Idle the specified worker.
		/// Called in a Thread-Safe manner before the delegate is suspended by it's parent
		/// work thread.
		/// </summary>
		/// <param name="worker">Worker.</param>
		void idle (Worker worker);
	}
}
