/*
 * Declares a named key-value store with storage events. SetValue and DelValue take optional
 * Boolean callbacks, while Commit and Clear take no arguments.
 */
using System;

namespace gs.store
{
	public interface Store {
		event EventHandler OnStorageLow;
		event EventHandler OnStorageAvailable;
		event EventHandler OnStorageInitialized;

		Boolean Initialized {get;}
		Boolean HasValue(String name);
		Object GetValue(String name);
		void SetValue(String name, Object value, Action<Boolean> callback=null);
		void DelValue(String name, Action<Boolean> callback=null);
		void Commit();
		void Clear();
	}
}
