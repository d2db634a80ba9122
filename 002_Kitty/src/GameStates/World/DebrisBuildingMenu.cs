using System;
using Core;
using Kitty.Events;
using Kitty.GameStates.World.Buildings;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The menu of debris: the player confirms clearing it with a debris-clearer item; the building's
	/// callback then runs once.
	/// </summary>
	public class DebrisBuildingMenu : BuildingMenu
	{
		private DebrisBuilding building;
		private Action destroyDebrisCallback;

		public void EnableMenu(DebrisBuilding building, Transform placeableTransform, Action destroyDebrisCallback)
		{
			this.building = building;
			this.destroyDebrisCallback = destroyDebrisCallback;
			Enable(placeableTransform);
			GlobalEventDispatcher.DispatchEvent(EventTypes.DEBRIS_BUILDING_MENU_OPENED, building);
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
