/*
 * Declares one startup hook, OnStartup, taking and returning nothing.
 */
namespace gs.di {
	public interface Lifecycle {
		void OnStartup ();
	}
}
