using System;
using System.Collections.Generic;
using gs.popup;

namespace gs.crm {
	/// <summary>
	/// A CRM offer shown through a game popup: the popup reports its showing and its button clicks here.
	/// </summary>
	public class UnityCustomerRelationshipEvent : CustomerRelationshipEvent {
		public IDictionary<string, object> data { get; private set; }
		public Popup popup { get; set; }
		/// <summary>Milliseconds since the Unix epoch; 0 means no time limit.</summary>
		public long expireAt { get; private set; }
		public string type { get; private set; }
		public bool IsSeen { get; private set; }
		public bool IsComplete { get; private set; }

		public UnityCustomerRelationshipEvent(string type, IDictionary<string, object> data, long expireAt) {
			this.type = type;
			this.data = data;
			this.expireAt = expireAt;
		}

		public void OnPopupShown(object sender, EventArgs args) {
			seen();
		}

		public void OnButtonClick(object sender, ButtonClickArgs args) {
			complete();
		}

		public void seen() {
			IsSeen = true;
		}

		public void complete() {
			IsComplete = true;
		}

		public bool hasNext() {
			return false;
		}

		public void Dispose() {
			popup = null;
		}
	}
}
