/*
 * Keeps the tree whose menu is open and titles the menu with its localized name; disabling drops
 * the tree.
 */
using Kitty.GameStates.World.Buildings;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The menu of a tree that yields a harvest.
	/// </summary>
	public class HarvestableTreeBuildingMenu : BuildingMenu
	{
		private HarvestableTreeBuilding building;

		public void EnableMenu(HarvestableTreeBuilding building, Transform placeableTransform)
		{
			this.building = building;
			// The title is the localized display name of the building's def.
			Enable(placeableTransform, LocalizationUtils.Get(building.Def.DisplayNameId));
		}

		public override void DisableMenu(bool immediate = false)
		{
			building = null;
			base.DisableMenu(immediate);
		}
	}
}
