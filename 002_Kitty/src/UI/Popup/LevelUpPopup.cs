using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI.Items;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.UI.Popup
{
	/// <summary>
	/// The view of the "levelup" popup: the level reached ("level") and its rewards ("claimedRewards"), one reward
	/// icon each (icons past the rewards are hidden); its button closes the popup.
	/// </summary>
	public class LevelUpPopup : BasePopup
	{
		[SerializeField] private UILabel levelLabel;
		[SerializeField] private ItemIcon[] rewardIcons;

		public override void Show(QueuedPopup popup)
		{
			levelLabel.text = LocalizationUtils.Get("player-lvl", new Dictionary<string, string> { { "{LEVEL}", popup.Data.Get<long>("level").ToString() } });
			ClaimedLootModel[] rewards = popup.Data.Get<ClaimedLootModel[]>("claimedRewards");
			for (int i = 0; i < rewardIcons.Length; i++)
			{
				rewardIcons[i].gameObject.SetActive(i < rewards.Length);
				if (i < rewards.Length)
				{
					rewardIcons[i].ItemId = rewards[i].Loot.ItemId;
					rewardIcons[i].Quantity = rewards[i].Loot.Count;
				}
			}
			base.Show(popup);
		}

		public void OnButtonPressed()
		{
			Close(1);
		}
	}
}
