using System;
using System.Collections.Generic;

namespace gs.persist
{
	/// <summary>
	/// Implement this interface to store persistent data.
	/// </summary>
	public interface Persistable {
		/// <summary>
		/// The version of the persistent data the implementor is serializing and
		/// deserializing.
		/// </summary>
		/// <returns>Version</returns>
		UInt32 PersistableVersion { get; }

		/// <summary>
		/// Recover the state with data received. 
		/// </summary>
		/// <param name="key">Each key specified when registering this object for persistence is passed here.</param>
		/// <param name="storedVersion">Stored version.</param>
		/// <param name="blob">Blob.</param>
		void recover(string key, UInt32 storedVersion, IDictionary<string, Object> blob);

		/// <summary>
		/// Save the state to persistent data store.
		/// </summary>
		/// <param name="key">Each key specified when registering this object for persistence is passed here.</param>
		IDictionary<string, Object> persist(string key);
	}
}
