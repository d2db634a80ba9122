using UnityEngine;

namespace Kitty.GameStates.WorldViewer.UI
{
	/// <summary>
	/// Takes every doober during a visit: they fly to this object and nothing reacts.
	/// </summary>
	public class PlaceholderDooberReceiver : MonoBehaviour, IDooberReceiver
	{
		public Transform DooberDestination
		{
			get { return transform; }
		}

		public void PrepareToReceiveDoober()
		{
		}

		public void PlayHitReact()
		{
		}
	}
}
