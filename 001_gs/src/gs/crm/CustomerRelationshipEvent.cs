/*
 * Declares a disposable event carrying data, a popup, a long expiry and a type, with seen,
 * complete and hasNext calls.
 */
using System;
using System.Collections.Generic;
using gs.popup;
using System.Runtime.CompilerServices;

namespace gs.crm {
	public interface CustomerRelationshipEvent : IDisposable {
		IDictionary<string, object> data {get;}
		gs.popup.Popup popup {get;}
		long expireAt {get;}
		string type {get;}

		void seen();
		void complete();
		bool hasNext();
	}
}
