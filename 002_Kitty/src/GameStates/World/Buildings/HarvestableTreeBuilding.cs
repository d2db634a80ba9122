using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: a tree that yields a harvest. A tap opens its menu.
	/// </summary>
	public class HarvestableTreeBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowHarvestableTreeBuildingMenu(this, transform);
			return WorldUI.Instance.HideHarvestableTreeBuildingMenu;
		}
	}
}
