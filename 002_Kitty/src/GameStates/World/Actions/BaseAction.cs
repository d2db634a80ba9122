using Core;
using Kitty.GameStates.World.Buildings;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// An action of the world's action machine. While it is the current action it gets the input
	/// events (unless handlesInput is off); a tap is turned into a camera ray for TryHandleCellSelection.
	/// </summary>
	public class BaseAction : State<WorldState>
	{
		protected bool handlesInput = true;
		protected bool handlesWorldZoom;
		protected bool handlesWorldDrag;
		protected bool handlesBuildingSelection;
		// The grids' layer (the ground's): a building's collider does not block a ray for a cell.
		protected int gridLayerMask = LayerMask.GetMask("ShadowReceiver");

		public BaseAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			InputManager.Instance.InputEventRaised += OnInputEventRaised;
		}

		public override void OnExit()
		{
			InputManager.Instance.InputEventRaised -= OnInputEventRaised;
			base.OnExit();
		}

		public virtual void OnInputEvent(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			if (inputEvent == InputEvents.Tap && WorldCamera.ActiveInstance != null)
			{
				TryHandleCellSelection(eventInfo, WorldCamera.ActiveInstance.Camera.ScreenPointToRay(eventInfo.Position));
			}
		}

		/// <summary>
		/// True when the tap was used. An action that handles building selection selects what the tap hit.
		/// </summary>
		protected virtual bool TryHandleCellSelection(InputManager.InputEventInfo eventInfo, Ray rayFromCamera)
		{
			return handlesBuildingSelection && BaseBuilding.SelectAt(rayFromCamera);
		}

		protected virtual void HandleChangeAction(BaseAction action, PropertyContainer properties)
		{
			Owner.ActionStateMachine.HandleChangeAction(action, properties);
		}

		private void OnInputEventRaised(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			if (handlesInput && stateMachine != null && stateMachine.CurrentState == this)
			{
				OnInputEvent(inputEvent, eventInfo);
			}
		}
	}
}
