/*
 * Declares platform queries that return strings or dictionaries, a transaction recorder, and a
 * boolean delayStartSession query.
 */
using System.Collections.Generic;
using System;

namespace gs.analytics {

	// Does information about portal, anonymity, user ids and experiments 
	public interface PlatformHelper {
		string getPlatformName();
		string getUserId();
		string getRealUserId();
		IDictionary<string, object> getQueryData();
		IDictionary<string, object> getAllAtributes();
		IDictionary<string, object> getAllUserId();
		string getSource();
		/// <summary>
		/// The callback defaults to null, so a transaction can be recorded without passing a result
		/// handler.
		/// </summary>
		void recordTransaction(
		    string internalId,
		    IDictionary<string,object> transactionData,
		    Action<bool> callback = null
		);

		bool delayStartSession();

	}
}
