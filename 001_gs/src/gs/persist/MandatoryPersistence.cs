/*
 * Declares two public interfaces with no members: MandatoryPersistence and DeviceOnlyPersistence.
 */
namespace gs.persist {
	public interface MandatoryPersistence {
	}

	public interface DeviceOnlyPersistence {
	}
}
