using Kitty.GameStates.World.Buildings;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The menu of a production building: its production queue and goods.
	/// </summary>
	public class ProductionBuildingMenu : BuildingMenu
	{
		protected ProductionBuilding building;

		public void EnableMenu(ProductionBuilding building, Transform placeableTransform)
		{
			this.building = building;
			Enable(placeableTransform, LocalizationUtils.Get(building.Def.DisplayNameId));
		}

		public override void DisableMenu(bool immediate = false)
		{
			building = null;
			base.DisableMenu(immediate);
		}
	}
}
