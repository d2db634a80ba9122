/*
 * Hands world control to an IFocusHandler until that handler reports its focus ended. Input is not
 * handled while this action is active. The action completes before the handler's OnEndFocus runs.
 */
using Kitty.GameStates.World.Buildings;
using Kitty.GameStates.WorldViewer;
using System;

namespace Kitty.GameStates.World.Actions
{
	public class FocusAction : BaseAction
	{
		private readonly IFocusHandler handler;

		public FocusAction(IFocusHandler handler) :
			base()
		{
			this.handler = handler;
			// The subscription is made at construction, so the handler must outlive this action.
			this.handler.FocusEnded += this.OnFocusEnded;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			// Input handling is turned off while the focus runs.
			this.handlesInput = false;
			this.handler.OnBeginFocus();
		}

		private void OnFocusEnded(object sender, EventArgs e)
		{
			this.Complete();
			this.handler.OnEndFocus();
		}
	}
}
