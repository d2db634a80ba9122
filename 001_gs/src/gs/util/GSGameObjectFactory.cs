/*
 * Declares one accessor returning the PopupFactory.
 */
using gs.popup;

namespace gs.util
{
	public interface GSGameObjectFactory {
		PopupFactory GetPopupFactory();
	}
}
