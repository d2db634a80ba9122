/*
 * Declares trigger lookups: checkForEvent returns an event, isEventAvailable a bool, plus a
 * trigger list.
 */
using System;
using System.Collections.Generic;

namespace gs.crm {
    public interface CustomerRelationshipManager {
        CustomerRelationshipEvent checkForEvent(string trigger);
        bool isEventAvailable(string trigger);
		List<String> GetAvailableTriggers();
    }
}
