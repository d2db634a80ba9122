namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Offers to unlock the region named in the state data; the action ends when the unlock menu
	/// closes.
	/// </summary>
	public class UnlockRegionAction : BaseAction
	{
		public const string REGION_ID_KEY = "regionid";

		public override void OnEnter()
		{
			base.OnEnter();
			Owner.Container.ShowRegionUnlockMenu(stateData.Get<string>(REGION_ID_KEY), Complete);
		}

		public override void OnExit()
		{
			Owner.Container.HideRegionUnlockMenu();
			base.OnExit();
		}
	}
}
