using System;
using System.Collections.Generic;

namespace gs.persist
{
	/// <summary>
	/// Combines the three persistence contracts and adds handle-level Unregister and Store.
	/// </summary>
	public interface InternalPersistence : Persistence, MandatoryPersistence, DeviceOnlyPersistence {
		void Unregister(Handle handle);
		void Store(Handle handle, IDictionary<string, Object> data, Action<Boolean> callback);
	}
}
