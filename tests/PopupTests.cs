using System.Linq;
using Example;
using gs;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.Social;
using Kitty.UI.Popup;
using Kitty.UI.Tooltips;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class PopupTests
	{
		static WorldUI UI { get { return Game.World.Container; } }
		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		static T View<T>() where T : Object { return Object.FindObjectsOfType<T>().FirstOrDefault(); }

		// What a dump shows under the path: "rest of the path: text" per active label.
		static string[] Shown(string path)
		{
			return Host.Dump().Where(l => l.StartsWith(path)).Select(l => l.Substring(path.Length)).ToArray();
		}

		[Fact]
		public void TheBackKeyAsksToQuitAndYesQuits()
		{
			Game.Boot();
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.Step(Host.FrameSeconds);
			Assert.Equal(new[] { "button1/label: Yes", "button2/label: No", "titleLabel: Quit", "bodyLabel: Do you want to quit the game?" }, Shown("UIRoot/generic/"));
			View<GenericPopup>().OnButton1Pressed();
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void XpOfAnAchievementLevelsUpAndTheRewardsReachTheHud()
		{
			Game.Boot();
			// The one cat unlocked from the start makes the cats tier ready to collect; its quest chain runs first.
			Host.Drag("TownHall", 0, 0);
			Object.FindObjectsOfType<AchievementEntyItem>().Single(e => F<TextMeshPro>(e, "title").text == "Cat Collector").OnCollectButtonPressed();
			Game.RunUntil(() => View<LevelUpPopup>() != null, 120);
			Assert.Equal(new[] { "levelLabel: Level 2", "rewardIcons0/quantityLabel: 100", "rewardIcons1/quantityLabel: 5" }, Shown("UIRoot/levelup/"));

			View<LevelUpPopup>().OnButtonPressed();
			EngineLoop.Run(60, Host.FrameSeconds);
			Assert.Empty(Shown("UIRoot/levelup/"));
			Assert.Equal(new[] { "1100 of 5000", "2", "55" }, new[] { "softCurrencyWidget/progressBarWidget/valuesWidget/label", "levelProgressWidget/levelLabel",
				"hardCurrencyWidget/fixedTimeTweeningTextWidget/label" }.Select(w => Shown("UIRoot/WorldUI/" + w + ": ").Single()));
			Host.Drag("Mill", 0, 0);
			Assert.Equal(new[] { "Mill" }, Shown("UIRoot/WorldUI/productionbuildingmenu/titleLabel: "));
		}

		[Fact]
		public void JoiningAPrivateClanShowsTheServersRefusal()
		{
			Game.Boot();
			Game.RunUntil(() => !GS.Api.ClanManager.syncing);
			Host.Send("WorldUI", "OnGuildButtonClicked");
			ClanVH hub = F<ClanVH>(UI, "clanVH");
			hub.Content.OnFindClanPressed();
			Game.RunUntil(() => hub.GetComponentsInChildren<ClanSearchItem>().Length > 0);
			hub.GetComponentsInChildren<ClanSearchItem>().Single(r => r.ClanProxy.ClanId == "clan-owls").OnClicked();
			hub.Content.OnRequestToJoinPressed();
			F<ClanJoinRequest>(hub, "joinRequest").OnSendPressed();
			Game.RunUntil(() => View<GenericPopup>() != null);
			Assert.Equal(new[] { "button1/label: OK", "titleLabel: Clan Error", "bodyLabel: This clan takes no new members" }, Shown("UIRoot/generic/"));
			View<GenericPopup>().OnButton1Pressed();
			EngineLoop.Step(Host.FrameSeconds);
			Assert.Null(View<GenericPopup>());
		}

		[Fact]
		public void PressingTheCoinsShowsTheirTooltipUntilReleased()
		{
			Game.Boot();
			GameObject coins = F<TooltipReceiver>(F<SoftCurrencyWidget>(UI, "softCurrencyWidget"), "tooltipReceiver").gameObject;
			coins.SendMessage("OnPress", true);
			EngineLoop.Run(16, Host.FrameSeconds);
			Assert.Equal(new[] { "headerLabel: coins", "bodyLabel: Coins buy buildings and decorations." }, Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
			coins.SendMessage("OnPress", false);
			EngineLoop.Step(Host.FrameSeconds);
			Assert.Empty(Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
		}

		[Fact]
		public void TheWindmillShortOfCoinsOffersThemForGems()
		{
			Game.Boot();
			PlayerModel.Instance.CurrencyConsume("soft", 600).Apply();
			UI.OnOpenShopClicked();
			UI.PlaceableShop.GetShopItemById("shop-windmill").OnUnlockButtonClicked();
			Assert.Equal(new[] { "button1/label: Buy for 10 gems", "button2/label: No", "titleLabel: Oh no!", "bodyLabel: You need 100 more coins." }, Shown("UIRoot/generic/"));
			View<GenericPopup>().OnButton1Pressed();
			EngineLoop.Run(60, Host.FrameSeconds);
			Assert.Equal(new[] { "0 of 5000", "40" }, new[] { "softCurrencyWidget/progressBarWidget/valuesWidget/label", "hardCurrencyWidget/fixedTimeTweeningTextWidget/label" }
				.Select(w => Shown("UIRoot/WorldUI/" + w + ": ").Single()));
			Assert.True(UI.PlaceableShop.GetShopItemById("shop-windmill").ShopItemVO.Purchased);
		}
	}
}
