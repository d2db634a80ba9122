using System;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.Timing;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// Shows a running timer (TimeRemaining of totalTimeToCompletion seconds) and offers to pay premium currency
	/// to finish now (analytics action "Hurry" in rushCategory): one per started minute left.
	/// </summary>
	public class InstantCompleteTimerWidget : BuildingMenu
	{
		[SerializeField] private TextMeshPro timeLabel;
		[SerializeField] private TextMeshPro costLabel;

		private int totalTimeToCompletion;
		private ITimer timer;
		private string itemLabelText;
		private string costIconAssetId;
		private string rushCategory;
		private Action instantCompleteCallback;

		/// <summary>The premium cost to finish a timer with this many milliseconds left (at least 1).</summary>
		public static int GetRushCost(long timeRemaining)
		{
			return (int)Math.Max(1L, (timeRemaining + 59999L) / 60000L);
		}

		public void EnableMenu(int totalTimeToCompletion, ITimer timer, string itemLabelText, string costIconAssetId,
			string rushCategory, Action instantCompleteCallback)
		{
			this.totalTimeToCompletion = totalTimeToCompletion;
			this.timer = timer;
			this.itemLabelText = itemLabelText;
			this.costIconAssetId = costIconAssetId;
			this.rushCategory = rushCategory;
			this.instantCompleteCallback = instantCompleteCallback;
			Enable(null, itemLabelText);
			Update();
		}

		void Update()
		{
			if (timer != null)
			{
				timeLabel.text = TimeSpan.FromSeconds(Math.Max(0L, timer.TimeRemaining / 1000L)).ToString() + " / " + TimeSpan.FromSeconds(totalTimeToCompletion);
				costLabel.text = GetRushCost(timer.TimeRemaining).ToString();
			}
		}

		/// <summary>The pay button: does nothing when the player lacks the premium currency.</summary>
		public void OnInstantCompleteButtonPressed()
		{
			int cost = GetRushCost(timer.TimeRemaining);
			if (PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM) < cost)
			{
				return;
			}
			Action callback = instantCompleteCallback;
			PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, cost).Apply();
			AnalyticsTracking tracking = new AnalyticsTracking(AnalyticsConsts.Actions.HURRY);
			tracking.HookData[AnalyticsConsts.DataTypes.CATEGORY] = rushCategory;
			AnalyticsManager.TrackEvent(tracking);
			callback();
		}

		public override void DisableMenu(bool immediate = false)
		{
			timer = null;
			instantCompleteCallback = null;
			base.DisableMenu(immediate);
		}
	}
}
