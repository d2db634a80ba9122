using UnityEngine;

namespace Kitty.GameStates.World.UI.Dialog
{
	/// <summary>
	/// The dialog in which characters speak.
	/// </summary>
	public class CharacterDialog : MonoBehaviour
	{
		public void Dispose()
		{
		}
	}
}
