namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Blocks world input while a modal menu is open; the menu's hide event pops it.
	/// </summary>
	public class ModalUiAction : BaseAction
	{
		public ModalUiAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesInput = false;
		}
	}
}
