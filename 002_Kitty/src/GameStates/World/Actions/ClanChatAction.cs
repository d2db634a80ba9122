namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// The clan chat window is open; the action ends when the window closes, and closes the window
	/// when another action replaces it.
	/// </summary>
	public class ClanChatAction : BaseAction
	{
		private bool closed;

		public ClanChatAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesInput = false;
			WorldUI.Instance.ShowClanChatWindow(OnWindowClosed);
		}

		public override void OnExit()
		{
			base.OnExit();
			if (!closed)
			{
				closed = true;
				WorldUI.Instance.HideClanChatWindow();
			}
		}

		private void OnWindowClosed()
		{
			if (!closed)
			{
				closed = true;
				Complete();
			}
		}
	}
}
