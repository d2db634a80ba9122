using Core;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine.Purchasing;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// Tells the player the outcome of a store request.
	/// </summary>
	public class IAPConfirmationMenu
	{
		public class InitializationVO
		{
			public InitializationFailureReason Reason { get; private set; }

			public InitializationVO(InitializationFailureReason reason)
			{
				Reason = reason;
			}
		}

		/// <summary>
		/// The store could not be set up: a one-button popup says the store is unavailable.
		/// </summary>
		public static void Show(InitializationVO vo)
		{
			PopupManager.Queue.Push("generic", null, null, new PropertyContainer(
				"numButtons", 1,
				"titleText", LocalizationUtils.Get("oh-no"),
				"bodyText", LocalizationUtils.Get("iap-store-unavailable"),
				"button1Text", LocalizationUtils.Get("ok")
			));
		}
	}
}
