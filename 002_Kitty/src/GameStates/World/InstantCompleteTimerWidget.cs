using System;
using Kitty.Timing;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// Shows a running timer (TimeRemaining of totalTimeToCompletion) and offers to pay to finish now
	/// (analytics action "Hurry" in rushCategory).
	/// </summary>
	public class InstantCompleteTimerWidget : BuildingMenu
	{
		private int totalTimeToCompletion;
		private ITimer timer;
		private string itemLabelText;
		private string costIconAssetId;
		private string rushCategory;
		private Action instantCompleteCallback;

		public void EnableMenu(int totalTimeToCompletion, ITimer timer, string itemLabelText, string costIconAssetId,
			string rushCategory, Action instantCompleteCallback)
		{
			this.totalTimeToCompletion = totalTimeToCompletion;
			this.timer = timer;
			this.itemLabelText = itemLabelText;
			this.costIconAssetId = costIconAssetId;
			this.rushCategory = rushCategory;
			this.instantCompleteCallback = instantCompleteCallback;
			Enable(null);
		}

		public override void DisableMenu(bool immediate = false)
		{
			timer = null;
			instantCompleteCallback = null;
			base.DisableMenu(immediate);
		}
	}
}
