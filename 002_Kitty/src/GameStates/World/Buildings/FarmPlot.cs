using System;
using Core;
using gs.data;
using Kitty.DataModel.Buildings;
using Kitty.Events;
using Kitty.Managers;
using Kitty.Timing;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: a farm plot where crops grow. State "crop" is the goods id planted; it grows for config
	/// "goods.&lt;crop&gt;.growtime" seconds (the "timer"), then the plot is "grown". A tap on a growing plot opens its
	/// status tooltip, where the crop can be rushed.
	/// </summary>
	public class FarmPlot : BaseBuilding
	{
		/// <summary>The timer of the growing crop; null when none grows.</summary>
		public ITimer GrowTimer
		{
			get { return Model.BuildingState == BaseBuildingModel.BuildingStates.Idling ? GetTimer() : null; }
		}

		private string Crop
		{
			get { return Data.Opt<string>(State, "crop"); }
		}

		protected override void Start()
		{
			base.Start();
			if (Crop != null && !Data.Opt(State, "grown", false) && GrowTimer == null)
			{
				StartTimer(Data.Opt(KittyDataManager.Config, GoodsManager.GOODS_KEY + "." + Crop + ".growtime", 0L));
			}
		}

		protected override void Update()
		{
			base.Update();
			ITimer timer = GrowTimer;
			if (timer != null)
			{
				timer.Update();
				if (timer.IsComplete)
				{
					Grow(EventTypes.FARMING_CROP_GROWN);
				}
			}
		}

		protected override Action ShowMenu()
		{
			if (Crop == null)
			{
				GlobalEventDispatcher.DispatchEvent(EventTypes.EMPTY_FARM_PLOT_SELECTED, this);
				return null;
			}
			if (GrowTimer == null)
			{
				return null;
			}
			GlobalEventDispatcher.DispatchEvent(EventTypes.FILLED_FARM_PLOT_SELECTED, this);
			WorldUI.Instance.ShowRushHarvestMenu(this, () => Grow(EventTypes.FARMING_CROP_RUSHED), () => Select(null));
			return WorldUI.Instance.HideRushHarvestMenu;
		}

		private void Grow(string eventType)
		{
			DestroyTimer();
			Data.Set(State, "grown", true);
			if (SelectedBuilding == this)
			{
				Select(null);
			}
			GlobalEventDispatcher.DispatchEvent(eventType, this);
		}
	}
}
