using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The panel shown while the order system loads.
	/// </summary>
	public class NewOrderSystemLoadingPanel : MonoBehaviour
	{
		public const string ASSET_ID = "NewOrderSystemLoadingPanel";
	}
}
