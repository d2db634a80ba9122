using System;
using UnityEngine;

namespace gs.worker
{
	/// <summary>
	/// Generic Worker Thread. This class acts as a worker thread that
	/// runs asynchronously, and thus is based on our MonoBehaviour.
	/// This class is derived from the Unity class documentation
	/// example for waitable thread and WaitForSeconds.
	///
	/// By default, the thread is paused when constructed/initalized
	/// and must be explicitly resumed by calling resume().
	/// </summary>
	public interface Worker {
		// Properties
		WorkerDelegate Delegate
		{ get; set; }

		/// <summary>
		/// These four states are separate Booleans, so the interface itself does not make them
		/// mutually exclusive. The settable Delegate above supplies the work through hasWork and
		/// doWork.
		/// </summary>
		Boolean Idle { get; }
		Boolean Running { get; }
		Boolean Waiting { get; }
		Boolean Stopped { get; }

		// Functions

		/// <summary>
		/// Contextual hint that we have an item available for processing.
		/// This function will typically be called after an item is added to the
		/// work queue. This function will be Thread-Safe.
		///
		/// If the current state is "Idle"  it will resume the thread.
		/// 
		/// </summary>
		/// <param name="immediate">if set to <c>true</c> [immediate].</param>
		void notify(Boolean immediate);

		/// <summary>
		/// Resume after optional delay
		/// 
		/// State must be paused, meaning the device/pause event has occurred
		/// and we must reinitialize our capability.
		/// </summary>
		/// <param name="delay">Delay.</param>
		void resume (int delay = 0);

		/// <summary>
		/// Stops the current thread, removes all pending work from the queue
		/// and resumes immediately by basically calling stop/resume.
		///
		/// Can be called from any state.
		/// </summary>
		void restart ();

		/// <summary>
		/// Stops the current thread, removes all pending work from the queue
		/// and moves the thread to a state "Stopped".
		/// </summary>
		void stop ();

	}
}
