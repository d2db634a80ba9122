using Core;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// The resting action: starts the head of the world's queued actions, shows the HUD, and starts a
	/// camera drag when a drag begins. A press held on a placed building (one the shop places) fills the edit panel's
	/// select bar, and once full the building is edited (AddPlaceableAction).
	/// </summary>
	public class IdleAction : BaseAction
	{
		public const float SELECT_SECONDS = 1f;

		public static bool HasEnteredTheWorld;

		private BaseBuilding heldBuilding;
		private float heldSeconds;

		public IdleAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesBuildingSelection = true;
			Owner.Container.ShowHud(true);
		}

		public override void Resume()
		{
			base.Resume();
			Owner.Container.ShowHud(true);
		}

		public override void Update(float elapsed)
		{
			base.Update(elapsed);
			UpdateHeldBuilding(elapsed);
			if (Owner.QueuedActions.First != null)
			{
				WorldState.QueuedAction queued = Owner.QueuedActions.First.Value;
				Owner.QueuedActions.RemoveFirst();
				HandleChangeAction(queued.Action, queued.PropertyContainer);
			}
		}

		/// <summary>
		/// The select bar fills while the press stays on one placed building, and empties once it is let go, moved
		/// off or full.
		/// </summary>
		private void UpdateHeldBuilding(float elapsed)
		{
			RaycastHit hit;
			BaseBuilding building = Input.GetMouseButton(0) && !UICamera.isOverUI && Physics.Raycast(WorldCamera.ActiveInstance.Camera.ScreenPointToRay(Input.mousePosition), out hit)
				? hit.transform.GetComponentInParent<BaseBuilding>() : null;
			building = building != null && PlaceableManager.GetPlaceableDefFromBuildingId(building.Def.Id) != null ? building : null;
			if (building == null && heldBuilding == null)
			{
				return;
			}
			heldSeconds = building == heldBuilding ? heldSeconds + elapsed : 0f;
			heldBuilding = heldSeconds < SELECT_SECONDS ? building : null;
			Owner.Container.UpdateEditPlaceableProgressBar(building != null ? building.transform : null, heldBuilding != null ? heldSeconds / SELECT_SECONDS : 0f);
			if (heldSeconds >= SELECT_SECONDS)
			{
				HandleChangeAction(new AddPlaceableAction(), new PropertyContainer(AddPlaceableAction.PLACED_BUILDING_KEY, building));
			}
		}

		public override void OnInputEvent(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			base.OnInputEvent(inputEvent, eventInfo);
			if (inputEvent == InputEvents.DragBegin)
			{
				HandleChangeAction(new DragCameraAction(eventInfo), null);
			}
		}
	}
}
