using Kitty.Managers;
using UnityEngine;

namespace Kitty.UI.Popup
{
	/// <summary>
	/// The view of a queued popup (PopupManager): Show fills it from the popup's data; its buttons close the popup.
	/// </summary>
	public abstract class BasePopup : MonoBehaviour
	{
		protected QueuedPopup popup;

		public virtual void Show(QueuedPopup popup)
		{
			this.popup = popup;
			gameObject.SetActive(true);
		}

		protected void Close(int button)
		{
			popup.Close(button);
		}
	}
}
