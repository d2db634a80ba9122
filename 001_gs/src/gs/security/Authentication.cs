using System.Collections.Generic;

namespace gs.security
{
	public interface Authentication {
		/// <summary>
		/// Update the identifier.
		/// </summary>
		/// <param name="identifier"></param>
		void UpdateIdentifier(string identifier);

		/// <summary>
		/// Returns a string-to-string dictionary built from the given NetworkRequest.
		/// </summary>
		IDictionary<string, string> SignRequest(net.NetworkRequest request);
	}
}
