/*
 * Declares SyncOpServices, a public interface that has no members.
 */
namespace gs {
	public interface SyncOpServices {
	}
}
