/*
 * Combines three persistence interfaces and adds, per handle, unregistering and storing a
 * dictionary with a Boolean callback.
 */
using System;
using System.Collections.Generic;

namespace gs.persist
{
	public interface InternalPersistence : Persistence, MandatoryPersistence, DeviceOnlyPersistence {
		void Unregister(PersistenceHandle handle);
		void Store(PersistenceHandle handle, IDictionary<string, Object> data, Action<Boolean> callback);
	}
}
