/*
 * Drives the town hall and the world chest in a booted game. It covers the achievement list,
 * claiming tiers and their rewards, renaming the city, quest command chains that run as world
 * actions, and opening the lockbox for gems. Progress writes quest states and tracked counts into
 * the live state before the menu opens, and the menu reads them when it is built. Buildings and
 * HUD buttons are tapped with zero-length Host.Drag calls on their object names, and private
 * fields are read by name through Game.Field.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Buildings;
using Kitty.GameStates.World.UI;
using Kitty.GameStates.World.UI.Settings;
using Kitty.GameStates.WorldViewer.UI.Lockboxes;
using Kitty.Managers;
using Kitty.UI.Popup;
using Kitty.UI.Items;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class TownHallTests
	{
		/// <summary>
		/// Quest states are stored in state as integers, so the enum values are cast once here.
		/// </summary>
		const int Claimed = (int)BaseQuestDef.State.RewardClaimed, Ready = (int)BaseQuestDef.State.ReadyToClaim;

		static T Field<T>(object owner, string name)
		{
			return Game.Field<T>(owner, name);
		}

		static T Find<T>() where T : Object
		{
			// Returns null when no object of that type exists.
			return Object.FindObjectsOfType<T>().FirstOrDefault();
		}

		static string Text(object owner, string label)
		{
			return Field<TextMeshPro>(owner, label).text;
		}

		// The player's saved progress: quest states and tracked counts.
		static void Progress(object quests, string tracking = null, long count = 0)
		{
			Data.Set(KittyDataManager.State, "quests", quests);
			// The tracking object is replaced by one built from this single key and count.
			if (tracking != null) Data.Set(KittyDataManager.State, "tracking", Data.Obj(tracking, count));
		}

		static TownHallBuildingMenu OpenTownHall()
		{
			Host.Drag("TownHall", 0, 0);
			return Find<TownHallBuildingMenu>();
		}

		// The entries in the menu's list order.
		static List<AchievementEntyItem> Entries(TownHallBuildingMenu menu)
		{
			Transform list = Field<Transform>(menu, "scrollListContentsTransform");
			// Skipping inactive children leaves out the template object that the entries are
			// cloned from.
			return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<AchievementEntyItem>())
				.Where(e => e.gameObject.activeSelf).ToList();
		}

		[Fact]
		public void TownHallShowsCityNameEntriesInStateOrderAndClaimedCount()
		{
			Game.Boot();
			Progress(Data.Obj("ach-fish-1", Claimed, "ach-fish-2", Claimed, "ach-fish-3", Claimed, "ach-cats-1", Ready));
			TownHallBuildingMenu menu = OpenTownHall();

			Assert.Equal("Kittyville", Text(menu, "cityNameHeaderLabel"));
			// Three claimed fish tiers out of six tiers in all.
			Assert.Equal("3/6 complete", Text(menu, "achievementsCountLabel"));
			Assert.False(Field<GameObject>(menu, "achievementTemplateObject").activeSelf);
			List<AchievementEntyItem> entries = Entries(menu);
			// Ready-to-collect entries are listed before complete ones.
			Assert.Equal(new[] { AchievementEntyItem.State.ReadyToCollect, AchievementEntyItem.State.Complete }, entries.Select(e => e.state));
			// The complete entry shows its title and description only; the ready one also its progress and reward.
			Assert.Equal(new[] { "meterCount: 1 of 1", "reward: 10", "rewardIcon/quantityLabel: ", "title: Cat Collector", "description: Unlock 1 cats", "title: Master Angler", "description: Catch 100 fish" },
				Game.Shown("UIRoot/WorldUI/townhallbuildingmenu/scrollListContentsTransform/achievementTemplateObject(Clone)/"));
		}

		[Fact]
		public void EntryShowsTheFirstUnclaimedTierWithClampedProgress()
		{
			Game.Boot();
			// With fish tier 1 claimed and 12 fish caught, the entry moves to tier 2, whose target
			// is 50.
			Progress(Data.Obj("ach-fish-1", Claimed), "num-fish-caught", 12);
			AchievementEntyItem fish = Entries(OpenTownHall()).Single(e => Text(e, "title") == "Master Angler");

			Assert.Equal(AchievementEntyItem.State.InProgress, fish.state);
			Assert.Equal("Catch 50 fish", Text(fish, "description"));
			Assert.Equal("12 of 50", Text(fish, "meterCount"));
			// 12 out of 50 gives 0.24.
			Assert.Equal(0.24f, Field<UIProgressBar>(fish, "progressMeter").value, 3);
			Assert.Equal("250", Text(fish, "reward"));
			Assert.Equal("soft", Field<Kitty.UI.Items.ItemIcon>(fish, "rewardIcon").ItemId);

			// Progress past the target shows the target; in-progress entries come after ready ones, then by display index.
			Kitty.GameStates.World.Buildings.BaseBuilding.Select(null);
			EngineLoop.Step();
			// Fish tier 1 is ready again and 70 fish are caught: its target of 10 is shown, not
			// 70.
			Progress(Data.Obj("ach-fish-1", Ready), "num-fish-caught", 70);
			List<AchievementEntyItem> entries = Entries(OpenTownHall());
			Assert.Equal("10 of 10", Text(entries[0], "meterCount"));
			Assert.Equal("Unlock 1 cats", Text(entries[1], "description"));
		}

		[Fact]
		public void ClaimingATierGrantsTheRewardOnceAndMovesToTheNextTier()
		{
			// The cats counted on entry (cat-mittens, cat-tom) meet the first tier in the same visit.
			Game.Boot();
			TownHallBuildingMenu menu = OpenTownHall();
			AchievementEntyItem cats = Entries(menu)[0];
			// One step plays the star's in clip.
			EngineLoop.Step();
			Assert.Contains("UI_AchieveStar_In", Field<Animation>(cats, "star1Controller").PlayedClips);
			int gems = PlayerModel.Instance.CurrencyBalance("premium");

			Game.Tap(Field<UIButton>(cats, "claimButton"));
			Assert.Equal(Claimed, KittyQuestManager.GetQuestState("ach-cats-1"));
			Assert.Equal("1/6 complete", Text(menu, "achievementsCountLabel"));
			Assert.False(Field<UIButton>(cats, "claimButton").enabled);
			Assert.Contains("UI_AchieveStar_Out", Field<Animation>(cats, "star1Controller").PlayedClips);

			// The star's out clip ends (its animation event): the entry moves on to tier 2.
			EngineLoop.Run(20);
			Assert.Equal("Unlock 5 cats", Text(cats, "description"));
			Assert.Equal(AchievementEntyItem.State.InProgress, cats.state);
			Assert.True(Field<UIButton>(cats, "claimButton").enabled);
			// The reward arrives some frames later. The loop waits for the balance to change, then
			// runs 60 more frames to show that only 5 gems were added in all.
			Game.RunUntil(() => PlayerModel.Instance.CurrencyBalance("premium") != gems);
			EngineLoop.Run(60);
			Assert.Equal(gems + 5, PlayerModel.Instance.CurrencyBalance("premium"));
		}

		[Fact]
		public void RenamingTheCityRefusesBadNamesAndSavesAGoodOne()
		{
			Game.Boot();
			TownHallBuildingMenu menu = OpenTownHall();
			Game.Tap(menu.transform.Find("editNameButton"));
			ChangeCityNameUI dialog = Find<ChangeCityNameUI>();
			TMP_InputFieldNGUI input = Field<TMP_InputFieldNGUI>(dialog, "nameInput");
			Assert.Equal("Kittyville", input.text);

			Component ok = dialog.transform.Find("okButton");
			// Each refused name shows its own error popup and leaves the dialog open.
			foreach (var (name, error) in new[] { ("ab", "That name is too short."), ("Shit Town", "Please choose a friendlier name.") })
			{
				Game.Type(input, name);
				Game.Tap(ok);
				Assert.Equal(new[] { error }, Game.Shown("UIRoot/generic/bodyLabel: "));
				Game.TapPopupButton("button1");
				Assert.True(dialog.gameObject.activeSelf);
			}
			// Typing past the limit is cut to it.
			Game.Type(input, "Abcdefghijklmnopq");
			EngineLoop.Step();
			Assert.Equal("Abcdefghijklmnop", input.text);

			// Still selected: erased key by key.
			Game.Type(input, new string('\b', 16) + "Purrington");
			Game.Tap(ok);
			// A good name destroys the dialog and shows no popup, and the menu's header updates.
			Assert.True(dialog == null);
			Assert.Empty(Game.Shown("UIRoot/generic/"));
			Assert.Equal("Purrington", CityPropertiesManager.CityName);
			Assert.Equal("Purrington", Data.Get<string>(KittyDataManager.State, "city.name"));
			Assert.Equal("Purrington", Text(menu, "cityNameHeaderLabel"));
		}

		// The claim of cats tier 1 at the town hall, which is then closed; config0's chain for that claim is queued and starts.
		static CommandChainExecutionAction ClaimCatsTier()
		{
			// Cats tier 1 is ready with one cat tracked, so its claim button is enabled.
			Progress(Data.Obj("ach-cats-1", Ready), "totalcatsunlocked", 1);
			TownHallBuildingMenu menu = OpenTownHall();
			Game.Tap(Field<UIButton>(Entries(menu)[0], "claimButton"));
			// The queued chain starts only once the menu is closed.
			Game.Tap(menu.transform.Find("closeButton"));
			return Assert.IsType<CommandChainExecutionAction>(Game.World.ActionStateMachine.CurrentState);
		}

		[Fact]
		public void QuestCommandChainRunsAsAWorldActionAndEndsWithTheQuestManager()
		{
			Game.Boot();
			CommandChainExecutionAction chain = ClaimCatsTier();
			Assert.Equal(("ach-cats-1", "RewardClaimed"), (chain.QuestId, chain.QuestPhase));
			// The chain's phase is saved in state while it runs, and removed once it ends.
			Assert.Equal("RewardClaimed", Data.Get<string>(KittyDataManager.State, "questchains.ach-cats-1"));
			// The back button shows no popup while a chain is running.
			Game.World.HandleBackButton();
			Assert.Empty(Game.Shown("UIRoot/generic/"));

			// The chain's wait ends it.
			Game.RunUntil(() => Game.World.ActionStateMachine.CurrentState is IdleAction, 90);
			Assert.False(Data.Has(KittyDataManager.State, "questchains.ach-cats-1"));
		}

		[Fact]
		public void ChainLetsOnlyItsBuildingAnswerTapsAndRestoresThemAfter()
		{
			Game.Boot();
			ClaimCatsTier();
			// During the chain, a tap on the Mill selects nothing, and only the Cattery answers.
			Host.Drag("Mill", 0, 0);
			Assert.Null(BaseBuilding.SelectedBuilding);
			// The HUD's buttons are held back too.
			Host.Drag("shopButton", 0, 0);
			Assert.Null(Game.World.Container.PlaceableShop);
			Host.Drag("Cattery", 0, 0);
			Assert.Equal("cattery", BaseBuilding.SelectedBuilding.Model.Id);

			// After the chain the tier's XP levels the player up; the level-up popup's button hands back to the world.
			Game.RunUntil(() => Object.FindObjectsOfType<LevelUpPopup>().Length > 0, 90);
			Game.TapPopupButton("button");
			Game.RunUntil(() => Game.World.ActionStateMachine.CurrentState is IdleAction);
			Host.Drag("Mill", 0, 0);
			Assert.Equal("mill", BaseBuilding.SelectedBuilding.Model.Id);
			// The shop opens, and the Mill's menu goes with its selection.
			Host.Drag("shopButton", 0, 0);
			Assert.Equal((true, null), (Game.World.Container.PlaceableShop.gameObject.activeSelf, BaseBuilding.SelectedBuilding));
		}

		[Fact]
		public void ChestDefinitionsAndTheWorldChestModelLoadAtStart()
		{
			Game.Boot();
			Assert.Equal("common", LockboxManager.GetLockboxDef("wooden-chest").QualityId);
			Assert.Equal("lockbox-common", LockboxManager.GetLockboxQualityDef("common").PrefabAssetId);
			// Unknown, empty and null ids all give null.
			Assert.Null(LockboxManager.GetLockboxDef("nope"));
			Assert.Null(LockboxManager.GetLockboxDef(""));
			Assert.Null(LockboxManager.GetLockboxQualityDef(null));
			Assert.Equal("wooden-chest", LockboxManager.WorldLockboxDef.LockboxId);
			// Same shows that the chest model wraps the state object itself, not a copy of it.
			Assert.Same(Data.Get<object>(KittyDataManager.State, "worldlockbox"), LockboxManager.WorldLockboxModel.State);
		}

		[Fact]
		public void TheWorldChestIsCreatedOnAFreeCell()
		{
			Game.Boot();
			Lockbox chest = Object.FindObjectsOfType<Lockbox>().Single();
			Assert.Equal("wooden-chest", chest.Def.Id);
			Assert.Same(WorldManager.CurrentWorld.transform, chest.transform.parent);
			// The ground grid's middle cell (x 1, z 7) is free: the chest stands on it, and the state keeps it there.
			Assert.Equal(new Vector3(1.5f, 0f, 7.5f), chest.transform.localPosition);
			Assert.Equal(202, Data.Get<int>(KittyDataManager.State, "worldlockbox.cellindex"));

			bool created = false;
			// An unknown chest id never reaches the callback, even after five frames.
			LockboxManager.CreateLockbox("nope", box => created = true);
			EngineLoop.Run(5);
			Assert.False(created);
		}

		[Fact]
		public void OpeningAChestTakesGemsOnlyWhenThePlayerCanPay()
		{
			Game.Boot();
			int gems = PlayerModel.Instance.CurrencyBalance("premium");
			var results = new List<bool>();
			// The cost is one more gem than the player holds.
			LockboxConfirmationPopup.Display(gems + 1, "wooden-chest", results.Add);
			Game.RunUntil(() => Find<LockboxConfirmationPopup>() != null);
			LockboxConfirmationPopup popup = Find<LockboxConfirmationPopup>();
			Assert.Equal((gems + 1) + " hard-currency-icon", Text(popup, "costText"));

			// An unaffordable unlock leaves the popup open and takes no gems.
			Game.Tap(popup.transform.Find("unlockButton"));
			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal(gems, PlayerModel.Instance.CurrencyBalance("premium"));
			Game.Tap(popup.transform.Find("closeButton"));
			// Closing reports false exactly once.
			Assert.Equal(new[] { false }, results);
		}

		[Fact]
		public void ATapOpensTheWorldChestForGemsOnceAndItsLootReachesTheHud()
		{
			Game.Boot();
			Lockbox chest = Find<Lockbox>();
			Host.Drag("lockbox-common", 0, 0);
			Game.RunUntil(() => Find<LockboxConfirmationPopup>() != null);
			// The popup covers the chest: a second tap on it reaches the popup.
			Host.Drag("lockbox-common", 0, 0);
			EngineLoop.Run(5);
			LockboxConfirmationPopup popup = Object.FindObjectsOfType<LockboxConfirmationPopup>().Single();
			Assert.Equal("10 hard-currency-icon", Text(popup, "costText"));
			Game.Tap(popup.transform.Find("unlockButton"));
			// The 10-gem cost takes 50 down to 40.
			Assert.Equal(40, PlayerModel.Instance.CurrencyBalance("premium"));
			Assert.Equal("250", Text(Field<ItemIcon>(Find<LockboxRevealMenu>(), "lootIcon"), "quantityLabel"));

			Game.Tap(Find<LockboxRevealMenu>().transform.Find("closeButton"));
			// The 250 coins of loot take 1000 to 1250 in the HUD's soft currency label. The loop
			// waits up to 30 frames for it to show.
			Game.RunUntil(() => Host.Dump().Contains("UIRoot/WorldUI/softCurrencyWidget/progressBarWidget/valuesWidget/label: 1250 of 5000"), 30);
			Assert.True(chest == null && Find<LockboxRevealMenu>() == null);
			// The grid id is cleared from state once the chest is opened.
			Assert.Null(Data.Get<string>(KittyDataManager.State, "worldlockbox.gridid"));
		}
	}
}
