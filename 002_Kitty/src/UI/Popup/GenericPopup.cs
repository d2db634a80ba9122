using UnityEngine;

namespace Kitty.UI.Popup
{
	/// <summary>
	/// The view of the "generic" popup: title, body and up to two buttons, each with a style.
	/// </summary>
	public class GenericPopup : MonoBehaviour
	{
		public enum ButtonStyle
		{
			Neutral
		}
	}
}
