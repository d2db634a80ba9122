using UnityEngine;

namespace Kitty.IAP
{
	/// <summary>
	/// The native iOS App Store code needs to send purchase receipt data to Unity C# code.
	/// We create a component with a known name (PurchaseListener listed in the tag and iOS mm files) then call C# methods via an iOS Unity Message.
	/// </summary>
	public class iOSReceiptHandler : MonoBehaviour 
	{
		#region Component methods

		/// <summary>
		/// Create a GameObject with this messaging script on it.
		/// </summary>
		public static void Create(System.Action<string, string> purchaseSucceededCallback)
		{
			// Only one PurchaseListener object is created; later calls just replace the callback.
			if (iOSReceiptHandler.instance == null)
			{
				var go = new GameObject("PurchaseListener");
				iOSReceiptHandler.instance = go.AddComponent<iOSReceiptHandler>();
			}

			iOSReceiptHandler.instance.PurchaseSucceededCallback = purchaseSucceededCallback;
		}

		/// <summary>
		/// Receive iOS purchase receipt data.
		/// </summary>
		public void PurchaseLegacyReceipt(string data)
		{
			// Data is split at the first '|' only, so the second part may itself contain '|'.
			// Example: "a|b|c" passes "b|c" first and "a" second. Input with no '|' has no
			// splits[1].
			var splits = data.Split(new[] {'|'}, 2);
			if (this.PurchaseSucceededCallback != null)
			{
				this.PurchaseSucceededCallback(splits[1], splits[0]);
			}
		}

		#endregion

		private static iOSReceiptHandler instance;
		public System.Action<string, string> PurchaseSucceededCallback;
	}
}
