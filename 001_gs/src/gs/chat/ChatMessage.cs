namespace gs.chat {
	public class ChatMessage {
		public string Name { get; set; }
		public string Body { get; set; }
		/// <summary>Milliseconds since the Unix epoch.</summary>
		public long Timestamp { get; set; }
		/// <summary>A dictionary: "client-id", "social-id", "display-name", "clan-rank-id", "clan-rank-color".</summary>
		public object UserData { get; set; }
	}
}
