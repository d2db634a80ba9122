using System;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// Offers to unlock a locked region of land for its soft-currency price (config "regions.&lt;id&gt;.coincost");
	/// Init shows it. Unlocking pays, marks the region unlocked and hides the menu.
	/// </summary>
	public class RegionUnlockMenu : BaseMenu
	{
		[SerializeField] private TextMeshPro costLabel;

		private string regionId;

		private int Cost
		{
			get { return Data.Opt(KittyDataManager.Config, "regions." + regionId + ".coincost", 0); }
		}

		public void Init(Action onComplete, string regionId)
		{
			this.regionId = regionId;
			base.Init(onComplete);
			costLabel.text = Cost.ToString();
			Show();
		}

		/// <summary>The unlock button: does nothing when the player lacks the coins.</summary>
		public void OnUnlockButtonPressed()
		{
			int cost = Cost;
			if (PlayerModel.Instance.CurrencyBalance(Currency.SOFT) < cost)
			{
				return;
			}
			PlayerModel.Instance.CurrencyConsume(Currency.SOFT, cost).Apply();
			RegionManager.UnlockRegion(regionId);
			Hide();
		}
	}
}
