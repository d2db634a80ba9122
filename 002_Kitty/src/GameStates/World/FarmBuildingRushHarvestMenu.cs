using System;
using Kitty.GameStates.World.Buildings;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The status tooltip of a growing farm plot: rush the crop (pay premium) or cancel. An override
	/// cost of -1 means the computed cost.
	/// </summary>
	public class FarmBuildingRushHarvestMenu : BuildingMenu
	{
		private FarmPlot farmPlot;
		private Action onRushHarvest;
		private Action onCancelHarvest;
		private int overrideCost = -1;

		public void EnableMenu(FarmPlot farmPlot, Action onRushHarvest, Action onCancelHarvest, int overrideCost)
		{
			this.farmPlot = farmPlot;
			this.onRushHarvest = onRushHarvest;
			this.onCancelHarvest = onCancelHarvest;
			this.overrideCost = overrideCost;
			Enable(farmPlot.transform);
		}

		public override void DisableMenu(bool immediate = false)
		{
			farmPlot = null;
			onRushHarvest = onCancelHarvest = null;
			base.DisableMenu(immediate);
		}
	}
}
