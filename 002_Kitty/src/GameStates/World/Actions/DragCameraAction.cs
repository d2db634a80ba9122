/*
 * Turns a drag into camera movement by handing the drag to a CameraDragHelper. The helper decides
 * when the drag ends and then completes this action.
 */
using UnityEngine;

using Core;

using Kitty.Command;
using Kitty.GameStates.WorldViewer;

namespace Kitty.GameStates.World.Actions
{
	public class DragCameraAction : BaseAction
	{
		private CameraDragHelper helper;

		public DragCameraAction(InputManager.InputEventInfo eventInfo)
		{
			this.helper = new CameraDragHelper();
			this.helper.Completed += (sender, e) => { Complete(); };
			// The event that created the action is replayed as DragBegin, so the helper knows
			// where the drag started.
			this.helper.AddInputEvent(InputEvents.DragBegin, eventInfo);
		}

		public override void OnEnter()
		{
			base.OnEnter();
			// Marks world zoom as handled while the drag runs.
			this.handlesWorldZoom = true;
		}

		public override void Update(float elapsed)
		{
			base.Update(elapsed);
			this.helper.Update(elapsed);
		}

		public override void OnInputEvent(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			base.OnInputEvent(inputEvent, eventInfo);
			// Every input event is forwarded, so the helper sees the drag's updates and its end.
			this.helper.AddInputEvent(inputEvent, eventInfo);
		}
	}
}
