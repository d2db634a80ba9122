using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: makes goods from a production queue. A tap opens its production menu.
	/// </summary>
	public class ProductionBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			return WorldUI.Instance.ShowProductionBuildingMenu(this, transform) ? WorldUI.Instance.HideProductionBuildingMenu : (Action)null;
		}
	}
}
