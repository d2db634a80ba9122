using System;
using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using Kitty.UI.Items;
using UnityEngine;

namespace Kitty.GameStates.World.UI
{
	/// <summary>
	/// Shows what an opened chest gives: its loot (a roll of the chest's gacha box) is claimed on Init and shown on
	/// the loot icon; when the menu hides, the loot flies to its HUD counters, and onComplete runs once it has closed.
	/// </summary>
	public class LockboxRevealMenu : BaseMenu
	{
		public const string ASSET_ID = "LockboxRevealMenu";

		[SerializeField] private ItemIcon lootIcon;

		private readonly List<ClaimedLootModel> claimedLoot = new List<ClaimedLootModel>();

		public void Init(string lockboxId, Action onComplete, string trackingCategory, string trackingAction, string trackingSrc)
		{
			base.Init(onComplete);
			foreach (LootModel loot in LootManager.GetGachaBoxModel(lockboxId).GetLoot())
			{
				lootIcon.ItemId = loot.ItemId;
				lootIcon.Quantity = loot.Count;
				claimedLoot.Add(new ClaimedLootModel(loot, LootManager.ClaimLoot(loot, trackingCategory, trackingAction, trackingSrc)));
			}
		}

		public override void Hide(bool immediate = false)
		{
			foreach (ClaimedLootModel reward in claimedLoot)
			{
				LootManager.CreateTweeningLootDoober(reward.Context, reward.Loot.ItemId, reward.Loot.Count, lootIcon.transform.position);
			}
			claimedLoot.Clear();
			base.Hide(immediate);
		}
	}
}
