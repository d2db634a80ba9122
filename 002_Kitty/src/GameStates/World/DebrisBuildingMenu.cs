using System;
using Core;
using Kitty.Events;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The menu of debris: the player confirms clearing it with a debris-clearer item (the building def's
	/// "debrisclearerid"); one item is used and the building's callback then runs once.
	/// </summary>
	public class DebrisBuildingMenu : BuildingMenu
	{
		private DebrisBuilding building;
		private Action destroyDebrisCallback;

		public void EnableMenu(DebrisBuilding building, Transform placeableTransform, Action destroyDebrisCallback)
		{
			this.building = building;
			this.destroyDebrisCallback = destroyDebrisCallback;
			Enable(placeableTransform, LocalizationUtils.Get(building.Def.DisplayNameId));
			GlobalEventDispatcher.DispatchEvent(EventTypes.DEBRIS_BUILDING_MENU_OPENED, building);
		}

		/// <summary>The confirm button: does nothing without a debris clearer.</summary>
		public void OnClearButtonPressed()
		{
			if (destroyDebrisCallback == null || InventoryManager.InventoryItemCount(building.Def.DebrisClearerId) < 1)
			{
				return;
			}
			string debrisClearerId = building.Def.DebrisClearerId;
			Action callback = destroyDebrisCallback;
			destroyDebrisCallback = null;
			InventoryManager.AddLootInventoryItem(debrisClearerId, -1, AnalyticsConsts.Categories.DEBRIS, "Use", building.Def.Id).Apply();
			callback();
		}

		public override void DisableMenu(bool immediate = false)
		{
			bool wasOpen = building != null;
			building = null;
			destroyDebrisCallback = null;
			base.DisableMenu(immediate);
			if (wasOpen)
			{
				GlobalEventDispatcher.DispatchEvent(EventTypes.DEBRIS_BUILDING_MENU_CLOSED, null);
			}
		}
	}
}
