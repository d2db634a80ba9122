using Core;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// The resting action: starts the head of the world's queued actions, shows the HUD, and starts a
	/// camera drag when a drag begins.
	/// </summary>
	public class IdleAction : BaseAction
	{
		public static bool HasEnteredTheWorld;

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
			if (Owner.QueuedActions.First != null)
			{
				WorldState.QueuedAction queued = Owner.QueuedActions.First.Value;
				Owner.QueuedActions.RemoveFirst();
				HandleChangeAction(queued.Action, queued.PropertyContainer);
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
