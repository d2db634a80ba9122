using System;
using Kitty.UI;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// Offers to unlock a locked region of land; Init shows it.
	/// </summary>
	public class RegionUnlockMenu : BaseMenu
	{
		private string regionId;

		public void Init(Action onComplete, string regionId)
		{
			this.regionId = regionId;
			base.Init(onComplete);
			Show();
		}
	}
}
