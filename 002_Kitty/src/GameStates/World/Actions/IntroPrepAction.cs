namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Holds the world still, with the HUD hidden, until the intro starts.
	/// </summary>
	public class IntroPrepAction : BaseAction
	{
		public IntroPrepAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesInput = false;
			Owner.Container.HideHud();
		}
	}
}
