/*
 * Declares the network contract. Get and Post take a string request id, a url, a query dictionary
 * and a timeout, and report through a NetworkCallback with a Success or Error status and untyped
 * data. Load takes a prepared NetworkRequest, while Cancel takes a UInt32 id.
 */
using System;
using System.Collections.Generic;

namespace gs.net
{
	/// <summary>
	/// Network callback status.
	/// </summary>
	public enum NetworkCallbackStatus { Success, Error }

	/// <summary>
	/// Network request method.
	/// </summary>
	public enum NetworkRequestMethod { Get, Post }

	/// <summary>
	/// Network result.
	/// </summary>
	public enum NetworkResult { Success, Timeout, ConnectFailure, Unreachable, Unknown }

	public delegate void NetworkCallback(NetworkCallbackStatus status, Object data);

	public interface Network {
		void Get(String id
			, String url
			, IDictionary<String, Object> query
			, Single timeOut
			, NetworkCallback callback);

		void Post(String id
			, String url
			, IDictionary<String, Object> query
			, IDictionary<String, Object> postData
			, Single timeOut
			, NetworkCallback callback);

		void Load(NetworkRequest request);

		void Cancel(UInt32 requestId);
	}
}
