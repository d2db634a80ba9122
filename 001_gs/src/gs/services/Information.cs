using System;

namespace gs.services {

	/// <summary>
	/// Get service information.
	/// </summary>
	public interface Information{
		/// <summary>
		/// Set and identifier.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="value">Value.</param>
		void SetIdentifier(string identifier, string value);

		/// <summary>
		/// Get the identifier by name.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		String GetIdentifier(string identifier);
	}

}
