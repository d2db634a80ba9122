/*
 * Shows a paid confirmation popup for unlocking a chest. Display loads the menu through
 * WorldViewerUI, Init fills in the cost text, and the unlock button spends premium currency and
 * then hides the menu. Closing the menu raises Completed with whether the purchase went through.
 * Display forwards that result to the caller after the menu has been destroyed.
 */
using System;
using System.Collections.Generic;
using Kitty.Analytics;
using Kitty.Tracking;
using Kitty.DataModel;
using Kitty.Utils;
using Core;
using gs;
using UnityEngine;

namespace Kitty.GameStates.WorldViewer.UI.Lockboxes
{
	public class LockboxConfirmationPopup : Kitty.UI.BaseMenu
	{
		#region Public properties

		public class CompletedEventArgs : EventArgs
		{
			#region Constructor

			public CompletedEventArgs(bool accepted)
			{
				Accepted = accepted;
			}

			#endregion

			#region Public properties

			public bool Accepted { get; private set; }

			#endregion
		}

		#endregion

		#region Component methods

		/// <summary>
		/// Loads and shows a menu instance, reporting whether the player accepted once it closes.
		/// </summary>
		public static void Display(int cost, string itemBuyItemId, Action<bool> onCompleted)
		{
			// If the load fails, the caller gets false here. After a successful load the result
			// comes through the Completed handler instead, so this branch ignores a true value.
			WorldViewerUI.Instance.LoadAndShow<LockboxConfirmationPopup>(
				ASSET_ID,
				(menu, complete) =>
				{
					menu.Completed += (_, e) =>
					{
						// complete() destroys the menu and unloads its asset before the caller is
						// given the result.
						complete();
						onCompleted(e.Accepted);
					};

					menu.Init(cost, itemBuyItemId);
				},
				success =>
				{
					if (!success)
					{
						onCompleted(false);
					}
				});
		}

		public void Init(int cost, string itemBuyItemId)
		{
			this.cost = cost;
			this.itemBuyItemId = itemBuyItemId;

			// Register for close menu event.
			base.Init(() => Completed(this, new CompletedEventArgs(accepted)));

			costText.text = LocalizationUtils.Get(costLocKey, (Dictionary<string, object>)gs.data.Data.Obj(
				"{ICON}", "hard-currency-icon",
				"{VALUE}", cost));
		}

		public void OnUnlockButtonPressed()
		{
			// Without enough premium currency nothing happens and the popup stays open.
			if (UIUtil.PremiumCurrencyAvailable(cost))
			{
				var itemBuyTracking = new ItemBuyTracking(itemBuyItemId, 1, "Gems", cost, ITEM_BUY_CATEGORY);
				PlayerModel.Instance.CurrencyConsume("premium", cost, itemBuyTracking).Apply();
				accepted = true;
				Hide();
			}
		}

		#endregion

		#region Private properties

		public const string ASSET_ID = "TreasureChestPopup";
		private const string ITEM_BUY_CATEGORY = "Treasure chest";
		private int cost;
		private string itemBuyItemId;
		/// <summary>
		/// Stays false unless the unlock succeeds, so closing the popup any other way reports
		/// false.
		/// </summary>
		private bool accepted;

		#endregion

		#region Private Events

		public event EventHandler<CompletedEventArgs> Completed = (sender, e) => { };

		#endregion

		#region Inspector fields

		[SerializeField] private TMPro.TextMeshPro costText;
		[SerializeField] private string costLocKey = "value_icon";

		#endregion
	}
}
