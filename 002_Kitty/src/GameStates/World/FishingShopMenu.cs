using System;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The bait shop's offer of one fishing tool: buying adds one tool for its premium price (the item's config
	/// "premiumcost") and closes the shop.
	/// </summary>
	public class FishingShopMenu : BaseMenu
	{
		[SerializeField] private TextMeshPro titleLabel;
		[SerializeField] private TextMeshPro costLabel;

		private string fishingToolId;

		private int Cost
		{
			get { return Data.Opt(ItemManager.GetItemDef(fishingToolId).Entry, "premiumcost", 0); }
		}

		public void Init(string fishingToolId, Action onHidden)
		{
			this.fishingToolId = fishingToolId;
			base.Init(onHidden);
			titleLabel.text = LocalizationUtils.Get(ItemManager.GetItemDef(fishingToolId).DisplayNameId);
			costLabel.text = Cost.ToString();
		}

		/// <summary>The buy button: does nothing when the player lacks the premium currency.</summary>
		public void OnBuyButtonPressed()
		{
			int cost = Cost;
			if (PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM) < cost)
			{
				return;
			}
			PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, cost).Apply();
			InventoryManager.AddLootInventoryItem(fishingToolId, 1, AnalyticsConsts.Categories.BAITSHOP, "Buy", fishingToolId).Apply();
			Hide();
		}
	}
}
