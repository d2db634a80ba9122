using System;
using System.Collections.Generic;
using gs.save;
using gs.session;
using gs.sync;

namespace gs.state
{

	/// <summary>
	/// SyncOp and AsyncOp both take a name and optional data. Only AsyncOp accepts a callback,
	/// which defaults to null and reports a Boolean.
	/// </summary>
	public interface StateManager {
		// Events
		event EventHandler OnChange; // Major game play change, save me now!
		event EventHandler OnRecovered; // provided state was corrupted and was forced to recover
		event EventHandler OnChangeInternal;
		event EventHandler OnStateException;
		event EventHandler OnSocialConnect;
		event EventHandler OnSocialDisconnect;
		/// <summary>
		/// Every event uses the plain EventHandler, so handlers get nothing beyond sender and
		/// EventArgs.
		/// </summary>
		event EventHandler OnFullUpdateRequested;

		// Functions

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update();

		// Get/Set methods

		/// <summary>
		/// Gets the user state.
		/// </summary>
		/// <value>The user state.</value>
		IDictionary<String, Object> UserState { get; }

		/// <summary>
		/// Gets the social identifier.
		/// </summary>
		String SocialId { get; set; }

		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>The state.</value>
		IDictionary<string, object> State { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is social connected.
		/// </summary>
		/// <value><c>true</c> if this instance is social connected; otherwise, <c>false</c>.</value>
		Boolean IsSocialConnected { get; }

		/// <summary>
		/// Gets the name of the social network.
		/// </summary>
		/// <value>The name of the social network.</value>
		String SocialNetwork { get; }

		/// <summary>
		/// Gets the social network identifier (that is e.g. Twitter handle.
		/// </summary>
		/// <value>The social network identifier.</value>
		String SocialNetworkId { get; }

		/// <summary>
		/// Synchronous operation.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="data">Data.</param>
		void SyncOp(String name, IDictionary<String, Object> data=null);

		/// <summary>
		/// Asynchronous operation.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="data">Data.</param>
		/// <param name="callback">Callback.</param>
		void AsyncOp(String name, IDictionary<String, Object> data=null, Action<Boolean> callback=null);
	}

}
