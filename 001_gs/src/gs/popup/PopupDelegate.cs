/*
 * Declares one callback that receives a clicked button's id.
 */
namespace gs.popup
{
	public interface PopupDelegate {
		void buttonClick(string id);
	}
}
