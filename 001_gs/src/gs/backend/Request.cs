using System.Collections.Generic;

namespace gs.backend {
	/// <summary>
	/// One named operation sent through Backend.sendRequest; the reply comes back under the same Id.
	/// </summary>
	public class Request {
		public uint Id { get; private set; }
		public string Name { get; private set; }
		public IDictionary<string, object> Data { get; private set; }

		public Request(uint id, string name, IDictionary<string, object> data) {
			Id = id;
			Name = name;
			Data = data;
		}
	}
}
