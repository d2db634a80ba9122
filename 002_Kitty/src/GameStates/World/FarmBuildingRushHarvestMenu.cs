using System;
using Kitty.DataModel;
using Kitty.GameStates.World.Buildings;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The status tooltip of a growing farm plot: rush the crop (pay its premium cost) or cancel. An override
	/// cost of -1 means the cost computed from the crop's time remaining.
	/// </summary>
	public class FarmBuildingRushHarvestMenu : BuildingMenu
	{
		[SerializeField] private TextMeshPro costLabel;

		private FarmPlot farmPlot;
		private Action onRushHarvest;
		private Action onCancelHarvest;
		private int overrideCost = -1;

		private int Cost
		{
			get { return overrideCost >= 0 ? overrideCost : InstantCompleteTimerWidget.GetRushCost(farmPlot.GrowTimer.TimeRemaining); }
		}

		public void EnableMenu(FarmPlot farmPlot, Action onRushHarvest, Action onCancelHarvest, int overrideCost)
		{
			this.farmPlot = farmPlot;
			this.onRushHarvest = onRushHarvest;
			this.onCancelHarvest = onCancelHarvest;
			this.overrideCost = overrideCost;
			Enable(farmPlot.transform, LocalizationUtils.Get(farmPlot.Def.DisplayNameId));
			Update();
		}

		void Update()
		{
			if (farmPlot != null)
			{
				costLabel.text = Cost.ToString();
			}
		}

		/// <summary>The rush button: does nothing when the player lacks the premium currency.</summary>
		public void OnRushButtonPressed()
		{
			int cost = Cost;
			if (PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM) < cost)
			{
				return;
			}
			Action callback = onRushHarvest;
			PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, cost).Apply();
			callback();
		}

		public void OnCancelButtonPressed()
		{
			onCancelHarvest();
		}

		public override void DisableMenu(bool immediate = false)
		{
			farmPlot = null;
			onRushHarvest = onCancelHarvest = null;
			base.DisableMenu(immediate);
		}
	}
}
