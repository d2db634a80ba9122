using System;
using Kitty.UI;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The bait shop's offer of one fishing tool.
	/// </summary>
	public class FishingShopMenu : BaseMenu
	{
		private string fishingToolId;

		public void Init(string fishingToolId, Action onHidden)
		{
			this.fishingToolId = fishingToolId;
			base.Init(onHidden);
		}
	}
}
