/*
 * Declares one platform hook, OpenStore, taking an app id string.
 */
namespace gs.crm {

	public interface CRMAdapter {
		void OpenStore(string appID);
	}
}
