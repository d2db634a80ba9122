using System;
using Core;
using Kitty.Events;
using Kitty.GameStates.World.Buildings;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The muck-cleaning menu: the player holds the cleaning tool and rubs it over the building; once the pointer
	/// has travelled swipeDistanceToClear pixels over it, the callback runs (the muck is cleared). World input is
	/// held (a modal action) while the tool is held.
	/// </summary>
	public class BuildingSwipeMenu : BuildingMenu
	{
		[SerializeField] private float swipeDistanceToClear = 100f;

		private BaseBuilding building;
		private Action buildingMuckClearedCallback;
		private bool toolSelected;
		private float swipedDistance;
		private Vector3 lastPointerPosition;
		private bool lastOverBuilding;

		public void EnableMenu(BaseBuilding building, Transform placeableTransform, Action buildingMuckClearedCallback)
		{
			this.building = building;
			this.buildingMuckClearedCallback = buildingMuckClearedCallback;
			swipedDistance = 0f;
			Enable(placeableTransform, LocalizationUtils.Get(building.Def.DisplayNameId));
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_CLEANING_MENU_TRANISITIONED_IN, building);
		}

		/// <summary>The cleaning tool's press (true) and release (false).</summary>
		public void OnToolPressed(bool pressed)
		{
			if (pressed == toolSelected || (pressed && building == null))
			{
				return;
			}
			toolSelected = pressed;
			lastPointerPosition = Input.mousePosition;
			WorldUI.Instance.DispatchEvent(pressed ? WorldUI.ON_SHOW_MODAL_UI : WorldUI.ON_HIDE_MODAL_UI);
			GlobalEventDispatcher.DispatchEvent(pressed ? EventTypes.BUILDING_CLEANING_TOOL_SELECTED : EventTypes.BUILDING_CLEANING_TOOL_RELEASED, building);
		}

		// NGUI's press on the menu (the tool's widget): held down, the tool is selected.
		void OnPress(bool pressed)
		{
			OnToolPressed(pressed);
		}

		void Update()
		{
			if (!toolSelected)
			{
				return;
			}
			Vector3 pointerPosition = Input.mousePosition;
			RaycastHit hit;
			bool overBuilding = Input.GetMouseButton(0) && Physics.Raycast(WorldCamera.ActiveInstance.Camera.ScreenPointToRay(pointerPosition), out hit)
				&& hit.transform.GetComponentInParent<BaseBuilding>() == building;
			// Only a move from over the building counts: the way onto it, from the press elsewhere, is not rubbed.
			if (overBuilding && lastOverBuilding)
			{
				swipedDistance += (pointerPosition - lastPointerPosition).magnitude;
			}
			lastOverBuilding = overBuilding;
			lastPointerPosition = pointerPosition;
			if (swipedDistance >= swipeDistanceToClear)
			{
				Action callback = buildingMuckClearedCallback;
				OnToolPressed(false);
				callback();
			}
		}

		public override void DisableMenu(bool immediate = false)
		{
			OnToolPressed(false);
			building = null;
			buildingMuckClearedCallback = null;
			base.DisableMenu(immediate);
		}
	}
}
