using System;
using UnityEngine;

namespace gs.companion {
	public interface CompanionTimeoutService {

		/// <summary>
		/// A plain Action, so handlers take no arguments.
		/// </summary>
		event Action OnTimeout;

		/**
		 * Cancels an existing timeout intent.
		 */
		void CancelTimeout();
	}
}
