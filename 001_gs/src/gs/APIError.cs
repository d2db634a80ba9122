namespace gs {
	/// <summary>
	/// The failure payload of the gs services and of named ops. Not an Exception: subclasses read error data
	/// through gs.data.Data in their constructor initializers, which Exception.Data would hide.
	/// </summary>
	public class APIError {
		public APIError(string message) {
			Message = message;
		}

		public string Message { get; private set; }

		public override string ToString() {
			return Message;
		}
	}
}
