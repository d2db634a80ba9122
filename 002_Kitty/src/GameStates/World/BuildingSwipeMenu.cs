using System;
using Kitty.GameStates.World.Buildings;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The muck-cleaning menu: the player drags the cleaning tool over the building; the callback runs
	/// when the muck is cleared.
	/// </summary>
	public class BuildingSwipeMenu : BuildingMenu
	{
		private BaseBuilding building;
		private Action buildingMuckClearedCallback;

		public void EnableMenu(BaseBuilding building, Transform placeableTransform, Action buildingMuckClearedCallback)
		{
			this.building = building;
			this.buildingMuckClearedCallback = buildingMuckClearedCallback;
			Enable(placeableTransform);
		}

		public override void DisableMenu(bool immediate = false)
		{
			building = null;
			buildingMuckClearedCallback = null;
			base.DisableMenu(immediate);
		}
	}
}
