using System;
using Kitty.UI;

namespace Kitty.GameStates.World.UI
{
	/// <summary>
	/// Shows what an opened chest gives; onComplete runs once it has closed.
	/// </summary>
	public class LockboxRevealMenu : BaseMenu
	{
		public const string ASSET_ID = "LockboxRevealMenu";

		public void Init(string lockboxId, Action onComplete, string trackingCategory, string trackingAction, string trackingSrc)
		{
			base.Init(onComplete);
		}
	}
}
