using System;


namespace gs.persist
{
	/// <summary>
	/// Persistence service is used to persist key-message-pair data. Implementation
	/// must be reentrant.
	/// </summary>
	public interface Persistence {
		/// <summary>
		/// Register for engine managed persistent data.
		/// </summary>
		/// <returns>A handle.</returns>
		/// <param name="source">Persistence object.</param>
		/// <param name="key">Key to use to persist data. Must not be empty string as key. When it is null the key is set to class full name.</param>
		PersistenceHandle register(Persistable source, string key = null);

		/// <summary>
		/// Flush a particular persistable object to its registered store.
		/// </summary>
		/// <param name="key">Key.</param>
		void flush(string key);

		/// <summary>
		/// Flush a particular persistable object to its registered store.
		/// </summary>
		/// <param name="source">Source.</param>
		void flush(Persistable source);

		/// <summary>
		/// Specifies if this persistence backend is supported.
		/// </summary>
		/// <value><c>true</c> when supported</value>
		bool isSupported { get; }
	}

	/// <summary>
	/// register returns this handle. Persist takes an optional callback that reports a Boolean, and
	/// Unregister takes no arguments because the handle identifies its own registration.
	/// </summary>
	public interface PersistenceHandle
	{
		Boolean Ok{ get; }
		string Key{ get; }
		void Persist(Action<Boolean> callback = null);
		void Unregister();
	}
}
