/*
 * Declares a handle whose single member, Cancel, takes and returns nothing.
 */
namespace gs.async {
	public interface AsyncOpHandler {
		void Cancel();
	}
}
