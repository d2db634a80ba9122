using Kitty.UI;
using UnityEngine;

namespace Kitty.GameStates.WorldViewer.UI
{
	/// <summary>
	/// Tells the player why an action cannot be done. The floating text view comes with the later UI
	/// work; until then the message is logged.
	/// </summary>
	public class InvalidActionManager : MonoBehaviour
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<InvalidActionManager>();

		public void ShowInvalidAction(InvalidActionParams info)
		{
			logger.Info("{0}: {1}", info.Type, info.FloatingText);
		}
	}
}
