/*
 * Declares a transport contract plus its delegate: connect reports through success or error
 * callbacks, and requests are sent and cancelled by a uint id. onResponse carries that same id
 * back, and onDisconnect reports a dropped link.
 */
using System.Collections.Generic;
using gs.connection;
using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace gs.backend {
	public interface Backend {
		event EventHandler OnClientIdChange;
		event EventHandler OnConnectionStatusChange;
		string ClientId { get; }

		BackendDelegate Delegate { set; get; }

		// replies relayed through onResponse of delegate
		bool isConnected();
		void connect(Action success, Action<string> error);
		void sendRequest(Request request);
		void cancelRequest(uint requestId);
	}

	public interface BackendDelegate {
		void onResponse(uint requestId, IDictionary<string, object> parameters);
		void onDisconnect();
	}
}
