using System;
using Kitty.DataModel.Buildings;
using Kitty.UI;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The panel shown while placing a repeatable placeable, one that can be placed many times.
	/// </summary>
	public class EditRepeatableBuildingUI : BaseMenu
	{
		private BuildingDef buildingDef;

		public void Init(Action onComplete, BuildingDef buildingDef)
		{
			this.buildingDef = buildingDef;
			base.Init(onComplete);
		}
	}
}
