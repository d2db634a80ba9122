/*
 * Boots the game and drives popups and tooltips through input, checking which labels are on screen
 * under a UI root prefix. Game.Shown returns one "relative path: text" string per visible label,
 * so each assertion pins both which widgets show and what they say. Every test starts with
 * Game.Boot, so no state carries over from one test to the next. The coin, gem and level widgets
 * are read after the popup closes, to show that the popup's effect reached the HUD.
 */
using System.Linq;
using Example;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.UI.Popup;
using Kitty.UI.Tooltips;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class PopupTests
	{
		/// <summary>
		/// The world's HUD container, read on each use so that it follows the world Game.Boot most
		/// recently built.
		/// </summary>
		static WorldUI UI { get { return Game.World.Container; } }
		/// <summary>
		/// Reads a named field off a component through Game.Field, so tests can reach serialized
		/// fields the classes do not expose.
		/// </summary>
		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		/// <summary>
		/// Returns the first live object of that type, or null when none exists; the level-up wait
		/// polls this for null.
		/// </summary>
		static T View<T>() where T : Object { return Object.FindObjectsOfType<T>().FirstOrDefault(); }

		[Fact]
		public void TheBackKeyAsksToQuitAndYesQuits()
		{
			Game.Boot();
			EngineLoop.PressKey(KeyCode.Escape);
			// One frame lets the key press be handled before the popup's labels are read.
			EngineLoop.Step(Host.FrameSeconds);
			Assert.Equal(new[] { "button1/label: Yes", "button2/label: No", "titleLabel: Quit", "bodyLabel: Do you want to quit the game?" }, Game.Shown("UIRoot/generic/"));
			Game.TapPopupButton("button1");
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void XpOfAnAchievementLevelsUpAndTheRewardsReachTheHud()
		{
			Game.Boot();
			// The one cat unlocked from the start makes the cats tier ready to collect; its quest chain runs first.
			Host.Drag("TownHall", 0, 0);
			Game.Tap(F<UIButton>(Object.FindObjectsOfType<AchievementEntyItem>().Single(e => F<TextMeshPro>(e, "title").text == "Cat Collector"), "claimButton"));
			Game.Tap(Object.FindObjectsOfType<TownHallBuildingMenu>().Single().transform.Find("closeButton"));
			// The popup appears some frames after the menu closes, so the test polls for it rather
			// than checking at once.
			Game.RunUntil(() => View<LevelUpPopup>() != null, 120);
			Assert.Equal(new[] { "levelLabel: Level 2", "rewardIcons0/quantityLabel: 100", "rewardIcons1/quantityLabel: 5" }, Game.Shown("UIRoot/levelup/"));

			Game.TapPopupButton("button");
			// Sixty frames let the reward amounts finish animating into the HUD labels before they
			// are compared.
			EngineLoop.Run(60, Host.FrameSeconds);
			Assert.Empty(Game.Shown("UIRoot/levelup/"));
			// Each prefix ends in ": ", so Shown yields only the label text and Single requires
			// exactly one match per widget.
			Assert.Equal(new[] { "1100 of 5000", "2", "55" }, new[] { "softCurrencyWidget/progressBarWidget/valuesWidget/label", "levelProgressWidget/levelLabel",
				"hardCurrencyWidget/fixedTimeTweeningTextWidget/label" }.Select(w => Game.Shown("UIRoot/WorldUI/" + w + ": ").Single()));
			// A second building opens normally, which shows that no popup is left in front of the
			// world.
			Host.Drag("Mill", 0, 0);
			Assert.Equal(new[] { "Mill" }, Game.Shown("UIRoot/WorldUI/productionbuildingmenu/titleLabel: "));
		}

		[Fact]
		public void PressingTheCoinsShowsTheirTooltipUntilReleased()
		{
			Game.Boot();
			// Hold returns the pressed screen point, and Pointer(at, false) releases at that same
			// point.
			Vector2 at = Game.Hold(F<TooltipReceiver>(F<SoftCurrencyWidget>(UI, "softCurrencyWidget"), "tooltipReceiver"));
			Assert.Equal(new[] { "headerLabel: coins", "bodyLabel: Coins buy buildings and decorations." }, Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
			Game.Pointer(at, false);
			Assert.Empty(Game.Shown("UIRoot/WorldUI/HeaderBodyTooltip/"));
		}

		[Fact]
		public void TheWindmillShortOfCoinsOffersThemForGems()
		{
			Game.Boot();
			// The coins are spent before the shop opens, so the windmill is unaffordable by the
			// margin shown in the dialog body.
			PlayerModel.Instance.CurrencyConsume("soft", 600).Apply();
			Host.Drag("shopButton", 0, 0);
			Game.Tap(UI.PlaceableShop.GetShopItemById("shop-windmill").transform.Find("unlockButton"));
			Assert.Equal(new[] { "button1/label: Buy for 10 gems", "button2/label: No", "titleLabel: Oh no!", "bodyLabel: You need 100 more coins." }, Game.Shown("UIRoot/generic/"));
			Game.TapPopupButton("button1");
			EngineLoop.Run(60, Host.FrameSeconds);
			// The gem offer covers the shortfall and the windmill is bought at once: 10 gems are
			// paid and the coin balance ends at 0.
			Assert.Equal(new[] { "0 of 5000", "40" }, new[] { "softCurrencyWidget/progressBarWidget/valuesWidget/label", "hardCurrencyWidget/fixedTimeTweeningTextWidget/label" }
				.Select(w => Game.Shown("UIRoot/WorldUI/" + w + ": ").Single()));
			Assert.True(UI.PlaceableShop.GetShopItemById("shop-windmill").ShopItemVO.Purchased);
		}
	}
}
