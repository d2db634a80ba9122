/*
 * Event argument types for several namespaces, all deriving from EventArgs. Most carry nothing.
 * ChatEventArgs holds either a received message or an error. The two popup types take their single
 * value in the constructor and expose it read-only afterwards.
 */
using System;

namespace gs.bootstrap {
	public class BootstrapEventArgs : EventArgs {
	}
}

namespace gs.chat {
	public class ChatEventArgs : EventArgs {
		public ChatMessage Message { get; set; }
		public ChatError Error { get; set; }
	}
}

namespace gs.clan {
	public class ClanEventArgs : EventArgs {
	}

	public class ClanManagerEventArgs : EventArgs {
	}
}

namespace gs.events {
	public class GSServerEvent : EventArgs {
	}
}

namespace gs.popup {
	public class PopupEventArgs : EventArgs {
		public object Data { get; private set; }

		public PopupEventArgs(object data) {
			Data = data;
		}
	}

	public class ButtonClickArgs : EventArgs {
		public string Id { get; private set; }

		public ButtonClickArgs(string id) {
			Id = id;
		}
	}
}
