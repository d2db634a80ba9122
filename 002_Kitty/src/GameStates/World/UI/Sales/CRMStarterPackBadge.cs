using gs.crm;
using gs.data;
using gs.popup;
using Kitty.DataModel;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// HUD badge of the starter-pack offer. It opens the offer popup and buys the pack when the
	/// popup's "ok" is clicked.
	/// </summary>
	public class CRMStarterPackBadge : MonoBehaviour
	{
		private CustomerRelationshipEvent crmEvent;

		public void show(CustomerRelationshipEvent crmEvent)
		{
			this.crmEvent = crmEvent;
			gameObject.SetActive(true);
		}

		public void hide()
		{
			gameObject.SetActive(false);
		}

		public void Dispose()
		{
			crmEvent = null;
		}

		/// <summary>
		/// The badge's button.
		/// </summary>
		public void OnClick()
		{
			StarterPackPopup popup = WorldUI.Instance.StarterPackPopup;
			popup.onButtonClick -= OnPopupButtonClick;
			popup.onButtonClick += OnPopupButtonClick;
			popup.CrmEvent = crmEvent;
			popup.show();
		}

		private void OnPopupButtonClick(object sender, ButtonClickArgs args)
		{
			StarterPackPopup popup = (StarterPackPopup)sender;
			if (args.Id == "ok")
			{
				IAPManager.Instance.TryPurchaseFromSku(Data.Opt<string>(crmEvent.data, StarterPackPopup.SKU_KEY), (string defId, CurrencyDeltaContext delta) =>
				{
					delta.Apply();
					popup.hide();
					hide();
				}, null);
			}
			else if (args.Id == "dismiss")
			{
				popup.hide();
			}
		}
	}
}
