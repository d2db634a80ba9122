namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// The world's opening: shows the HUD, and hands over to idle after INTRO_SECONDS.
	/// </summary>
	public class IntroAction : BaseAction
	{
		public const float INTRO_SECONDS = 1f;

		private float elapsedSeconds;

		public IntroAction()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();
			handlesInput = false;
			Owner.Container.ShowHud(true, true);
		}

		public override void Update(float elapsed)
		{
			base.Update(elapsed);
			elapsedSeconds += elapsed;
			if (elapsedSeconds >= INTRO_SECONDS)
			{
				stateMachine.ChangeState(new IdleAction());
			}
		}
	}
}
