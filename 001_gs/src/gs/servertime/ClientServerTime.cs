namespace gs.servertime {
	/// <summary>
	/// The clock counts as valid once the client has connected.
	/// </summary>
	public class ClientServerTime : ServerTime {
		readonly GameServicesClient client;

		public ClientServerTime(GameServicesClient client) {
			this.client = client;
		}

		public bool IsClockValid() {
			return client.IsConnected;
		}
	}
}
