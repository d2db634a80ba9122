/*
 * Exercises in-app purchases, the starter-pack offer, rewarded-video ads, the app-review flow and
 * legacy receipts in the booted game. A purchase is paid only after StoreStandIn.AllowNextPurchase
 * is given a receipt. Receipts are signed with an RSA key made by the fact, and WithStoreKey
 * places that key's public half in GooglePlayTangle only while its action runs, so validation
 * passes or fails on the signing key, the package name or a missing key. Outcomes are read from
 * currency balances, tracked analytics events, action-tracker counts and dumped HUD labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Core;
using Example;
using gs;
using gs.analytics;
using gs.crm;
using gs.data;
using Kitty.Ads;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.UI.Ads;
using Kitty.GameStates.World.UI.Sales;
using Kitty.Managers;
using Kitty.Poll;
using Kitty.Services;
using Kitty.Tracking;
using Kitty.Utils;
using Prime31;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;
using Object = UnityEngine.Object;

namespace Kitty.Tests
{
	public class MoneyTests
	{
		static object Field(object target, string field)
		{
			return Game.Field<object>(target, field);
		}

		static int Premium { get { return PlayerModel.Instance.CurrencyBalance("premium"); } }
		static int Soft { get { return PlayerModel.Instance.CurrencyBalance("soft"); } }
		/// <summary>
		/// The analytics API is cast to LocalAnalytics, whose Events list holds each event's name
		/// and its parameter dictionary.
		/// </summary>
		static List<KeyValuePair<string, IDictionary<string, object>>> Tracked { get { return ((LocalAnalytics)GS.Api.Analytics).Events; } }
		/// <summary>
		/// Matches an event if any of its parameter values equals the string; events without
		/// parameters are skipped.
		/// </summary>
		static bool WasTracked(string value) { return Tracked.Any(e => e.Value != null && e.Value.Values.Contains(value)); }
		/// <summary>
		/// Shown returns what follows the prefix, so this is the body text itself. It is null when
		/// no popup is shown and throws if there are several.
		/// </summary>
		static string PopupBody { get { return Game.Shown("UIRoot/generic/bodyLabel: ").SingleOrDefault(); } }
		static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
		static void Video(bool available) { IronSourceStandIn.SetRewardedVideoAvailable(available); }
		static void Config(string path, object value) { Data.Set(KittyDataManager.Config, path, value); }
		/// <summary>
		/// Counts the set-up log lines: splitting on the marker gives one more piece than there are
		/// occurrences, so "a X b X" yields 3 pieces and a count of 2.
		/// </summary>
		static int SetUps(string log) { return log.Split("Initializing IAP.").Length - 1; }

		// The HUD's gems (its add-gems button).
		static void TapGems() { Host.Drag("hardCurrencyWidget", 0, 0); }

		// Boots into the world and opens the shop from the HUD's add-gems button, until the store is set up.
		static void OpenShop()
		{
			Game.Boot();
			// Giving the small gems a price lets the shop item show "$0.99".
			StoreStandIn.SetPrice("com.kitty.gems.small", 0.99m);
			TapGems();
			// Waits until the store has answered and the shop has built its items.
			Game.RunUntil(() => All<IAPShopItem>().Length > 0);
		}

		static void Buy(string iapDefId)
		{
			Game.Tap(All<IAPShopItem>().First(i => i.Def.Id == iapDefId));
			// Three frames give the store time to answer the purchase.
			EngineLoop.Run(3);
		}

		// A Google Play receipt signed with the test's own key.
		static string Receipt(RSA key, string sku, string orderId, string packageName = "com.kitty.game")
		{
			// The receipt's inner JSON names the order, the package and the product. Its purchase
			// token is built from the order id, so "GPA.1" gets "t-GPA.1".
			string json = JSON.Stringify(Data.Obj("orderId", orderId, "packageName", packageName, "productId", sku, "purchaseTime", 1760000000000L, "purchaseToken", "t-" + orderId));
			// The signature is SHA-1 with PKCS#1 v1.5 padding over the UTF-8 bytes of that JSON,
			// encoded in Base64.
			string signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
			// The payload is a JSON string nested in the outer JSON, carrying the signed JSON and
			// its signature.
			return JSON.Stringify(Data.Obj("Store", "GooglePlay", "TransactionID", orderId, "Payload", JSON.Stringify(Data.Obj("json", json, "signature", signature))));
		}

		// Runs the action with the test's public key in the store-key stand-in, where a build holds the store's.
		static void WithStoreKey(RSA key, Action action)
		{
			// The public key goes in as SubjectPublicKeyInfo bytes. The finally clears it even if
			// the action throws, so later purchases run with no key.
			GooglePlayTangle.SetDataForTest(key.ExportSubjectPublicKeyInfo());
			try { action(); } finally { GooglePlayTangle.SetDataForTest(null); }
		}

		[Fact]
		public void ShopSetsUpTheStoreOnceAndListsActivePacksInTabOrder()
		{
			// Output.Of captures what is logged while the shop opens, and set-up must be logged
			// exactly once.
			Assert.Equal(1, SetUps(Output.Of(OpenShop)));
			Assert.Equal(new[] { "starterpack", "gems-small", "gems-large" }, All<IAPShopItem>().Select(i => i.Def.Id));
			Assert.Contains(Host.Dump(), l => l.EndsWith("IAPShopItem/costLabel: $0.99"));
			// The "popular" tab narrows the list to the large gems.
			Game.Tap(All<IAPShopMenu>()[0], "popular");
			Assert.Equal(new[] { "gems-large" }, All<IAPShopItem>().Select(i => i.Def.Id));
			// Set up already: a second shop lists at once.
			Game.Tap(All<IAPShopMenu>()[0], "closeButton");
			// A second shop, opened after the first is closed, logs no further set-up and still
			// lists all three packs.
			Assert.Equal(0, SetUps(Output.Of(() => { TapGems(); EngineLoop.Run(2); })));
			Assert.Equal(3, All<IAPShopItem>().Length);
		}

		[Fact]
		public void UnpaidPurchaseFailsAndAPaidOneGrantsItsGemsOnce()
		{
			OpenShop();
			Buy("gems-small");
			// Without an allowed receipt the purchase is not paid: the starting 50 gems stay,
			// nothing is tracked, and the player is not a spender.
			Assert.Equal(50, Premium);
			Assert.False(WasTracked("com.kitty.gems.small") || PlayerModel.Instance.IsSpender);
			using (RSA key = RSA.Create(2048))
			{
				WithStoreKey(key, () =>
				{
					StoreStandIn.AllowNextPurchase(Receipt(key, "com.kitty.gems.small", "GPA.1"));
					Buy("gems-small");
					// The one paid purchase adds 100 gems, bringing the total from 50 to 150.
					Assert.Equal(150, Premium);
					Assert.Contains(Host.Dump(), l => l.EndsWith("hardCurrencyWidget/fixedTimeTweeningTextWidget/label: 150"));
					Assert.True(PlayerModel.Instance.IsSpender);
					Assert.Equal(1L, ActionTracker.GetTrackCount("iap.gems-small"));
					// The purchase event is tracked with a response code other than
					// missing_signature.
					Assert.Contains(Tracked, e => e.Key == "mtx:com.kitty.gems.small" && (string)e.Value["response_code"] != "missing_signature");
					Assert.Contains("kitty-sale", com.adjust.sdk.Adjust.TrackedEventTokens);
					// Only the one purchase the test allowed is paid.
					Buy("gems-small");
					Assert.Equal(150, Premium);
				});
			}
		}

		[Fact]
		public void PurchaseChecksHoldBeforeAndAfterTheStore()
		{
			Game.Boot();
			var failures = new List<string>();
			Action<string, PurchaseFailureReason> failed = (id, reason) => failures.Add(id + ":" + reason);
			// Before the store set-up no def has product data.
			IAPManager.Instance.TryPurchase("gems-small", null, failed);
			IAPManager.Instance.TryPurchase("nothing", null, failed);
			IAPManager.Instance.TryPurchaseFromSku("com.nothing", null, failed);
			Assert.Equal(new[] { "gems-small:ProductUnavailable", "nothing:ProductUnavailable", "com.nothing:ProductUnavailable" }, failures);
			// Asked twice before the store answers (offer and shop together), the store is set up once.
			Assert.Equal(1, SetUps(Output.Of(() => { IAPManager.Instance.InitializePlatformStore(); IAPManager.Instance.InitializePlatformStore(); EngineLoop.Run(2); })));
			failures.Clear();
			using (RSA key = RSA.Create(2048), other = RSA.Create(2048))
			{
				// Allows one purchase with the given receipt and buys through TryPurchase. The key
				// is placed in GooglePlayTangle only when keyInBuild is true.
				Action<string, string, bool> pay = (defId, receipt, keyInBuild) =>
				{
					StoreStandIn.AllowNextPurchase(receipt);
					// On success the delta is applied to the player.
					Action buy = () => { IAPManager.Instance.TryPurchase(defId, (id, delta) => delta.Apply(), failed); EngineLoop.Run(2); };
					if (keyInBuild) WithStoreKey(key, buy); else buy();
				};
				// Signed by another key, for another app, or with no key in the build (the store-key stand-in is empty).
				pay("gems-large", Receipt(other, "com.kitty.gems.large", "GPA.2"), true);
				pay("gems-large", Receipt(key, "com.kitty.gems.large", "GPA.3", "com.other.game"), true);
				pay("gems-large", Receipt(key, "com.kitty.gems.large", "GPA.4"), false);
				// All three receipts fail with SignatureInvalid, and the balance stays at 50.
				Assert.Equal(Enumerable.Repeat("gems-large:SignatureInvalid", 3), failures);
				Assert.Equal(50, Premium);
				// A one-time pack leaves the shop once bought; its bonus kitten is in the inventory.
				pay("starterpack", Receipt(key, "com.kitty.starterpack", "GPA.5"), true);
				// With no caller waiting (a purchase left pending before a restart) the gems still reach the HUD.
				StoreStandIn.AllowNextPurchase(Receipt(key, "com.kitty.gems.small", "GPA.6"));
				// A null success callback still grants the purchase.
				WithStoreKey(key, () => { IAPManager.Instance.TryPurchase("gems-small", null, failed); EngineLoop.Run(2); });
			}
			// Trace: 50 at the start, plus 200 from the starter pack, plus 100 from the small
			// gems, gives 350.
			Assert.Equal(350, Premium);
			// The HUD's gem label tweens towards its new value, so frames are run before reading
			// it.
			EngineLoop.Run(60);
			Assert.Contains(Host.Dump(), l => l.EndsWith("hardCurrencyWidget/fixedTimeTweeningTextWidget/label: 350"));
			Assert.Equal(1L, InventoryManager.InventoryItemCount("kitten-tabby"));
			// The starter pack has been bought once and no longer appears in the shop's "all" tab.
			Assert.DoesNotContain(IAPManager.Instance.GetActiveShopDefinitions()["all"], d => d.Id == "starterpack");
		}

		[Fact]
		public void StarterPackOfferShowsPriceGemsAndCountdownThenExpires()
		{
			Game.Boot();
			StoreStandIn.SetPrice("com.kitty.starterpack", 4.99m);
			// Waits until the offer's badge appears on the HUD before tapping its button.
			Game.RunUntil(() => All<CRMStarterPackBadge>().Length > 0);
			Host.Drag("starterPackButton", 0, 0);
			Game.RunUntil(() => All<StarterPackPopup>().Length > 0, 5);
			EngineLoop.Run(2);
			List<string> labels = Host.Dump();
			Assert.Contains("UIRoot/WorldUI/StarterPack/costLabel: Buy for $4.99", labels);
			Assert.Contains("UIRoot/WorldUI/StarterPack/gemCountLabel: x200", labels);
			// The countdown starts just under 48 hours, so only its leading digits are fixed.
			Assert.Contains(labels, l => l.StartsWith("UIRoot/WorldUI/StarterPack/countdownLabel: 47:59:5"));
			Assert.Contains(All<Kitty.Characters.UICharacter>(), c => c.name == "UICharacter_kitten-tabby");
			var offer = (UnityCustomerRelationshipEvent)Field(WorldUI.Instance.StarterPackPopup, "crmEvent");
			// Opening the popup marks the offer's event as seen.
			Assert.True(offer.IsSeen);
			// "ok" asks the store for the event's package; unpaid, nothing changes.
			Game.Tap(WorldUI.Instance.StarterPackPopup, "buyButton");
			EngineLoop.Run(2);
			Assert.True(offer.IsComplete);
			Assert.Equal(50, Premium);
			Assert.Equal(0L, InventoryManager.InventoryItemCount("kitten-tabby"));
			// Moving the server clock forward 48 hours expires the offer, which closes the popup
			// and its kitten. The finally puts the clock back.
			ServerTimestampManager.TimeOffsetSeconds = 48 * 3600;
			try { EngineLoop.Run(2); } finally { ServerTimestampManager.TimeOffsetSeconds = 0; }
			Assert.Empty(All<StarterPackPopup>());
			Assert.Empty(All<Kitty.Characters.UICharacter>());
		}

		[Fact]
		public void OfferWithoutKittenAndShopWithoutProductsShowStoreUnavailable()
		{
			Game.Boot();
			// The pack's bonus items are replaced by 10 soft currency, with no kitten.
			Config("iap.starterpack.bonusitems", Data.Obj("soft", 10));
			IAPManager.Instance.LoadDefs();
			Game.RunUntil(() => All<CRMStarterPackBadge>().Length > 0);
			Host.Drag("starterPackButton", 0, 0);
			EngineLoop.Run(2);
			// With no kitten in the pack, no offer popup opens; the store-unavailable message
			// shows instead.
			Assert.Empty(All<StarterPackPopup>());
			Assert.Equal("The store is not available right now.", PopupBody);
			Game.TapPopupButton("button1");
			// With every pack inactive, the gems button shows the same message instead of a shop.
			foreach (string id in new[] { "gems-small", "gems-large", "starterpack" }) Config("iap." + id + ".active", false);
			IAPManager.Instance.LoadDefs();
			TapGems();
			EngineLoop.Run(3);
			Assert.Empty(All<IAPShopMenu>());
			Assert.Equal("The store is not available right now.", PopupBody);
		}

		[Fact]
		public void CrmPopupForwardsClicksToItsEventThenListeners()
		{
			Game.Boot();
			StarterPackPopup popup = WorldUI.Instance.StarterPackPopup;
			var data = Data.Obj("package", "com.kitty.starterpack");
			// init stores the data it is given as the popup's data.
			popup.init(null, data, null, null);
			Assert.Same(data, popup.data);
			var clicks = new List<string>();
			popup.onButtonClick += (s, a) => clicks.Add(a.Id);
			// OnDismiss runs before any event is attached.
			popup.OnDismiss();
			var crmEvent = new UnityCustomerRelationshipEvent("starterpack", data, 0);
			popup.CrmEvent = crmEvent;
			// The click completes the event first and then reaches the listener; the popup stays
			// loaded with no display object.
			popup.click("more");
			Assert.Equal(new[] { "more" }, clicks);
			Assert.True(crmEvent.IsComplete);
			Assert.True(popup.isLoaded() && !popup.hasDisplayObject());
			popup.Dispose();
			// After Dispose, clicks no longer reach the listener.
			popup.click("after");
			Assert.Equal(new[] { "more" }, clicks);
		}

		// The HUD's rewarded-video offer button (the rewarded-video region's element shows it through its responder).
		static GameObject HudButton()
		{
			// The region's first element is the offer, and its responder holds the button in the
			// rewardedVideoButton field.
			GameObject offer = Game.Field<GameObject[]>(WorldUI.Instance.RewardedVideoRegion, "elements")[0];
			return (GameObject)Field(offer.GetComponent<RewardedVideoAvailabilityResponder>(), "rewardedVideoButton");
		}

		/// <summary>
		/// The current state of the first rewarded-video screen's UI state controller.
		/// </summary>
		static string ScreenState { get { return All<RewardedVideoUI>()[0].GetComponent<Kitty.UI.State.UIStateController>().CurrentStateName; } }

		[Fact]
		public void RewardedVideoButtonFollowsAvailability()
		{
			Game.Boot();
			GameObject button = HudButton();
			Assert.True(button.activeSelf);
			Video(false);
			// Hiding the video's availability hides the HUD button at once.
			Assert.False(button.activeSelf);
		}

		[Fact]
		public void LaunchedScreenWatchesAdsAndClaimsTheirLootUntilTheQuota()
		{
			Game.Boot();
			GameObject button = HudButton();
			Game.Tap(button.transform);
			// Tapping the button hides it while the screen opens.
			Assert.False(button.activeSelf);
			Game.RunUntil(() => All<RewardedVideoUI>().Length > 0, 5);
			RewardedVideoUI ui = All<RewardedVideoUI>()[0];
			Assert.Same(WorldUI.Instance.transform, ui.transform.parent);
			Assert.True(WasTracked("hud-IronSource"));
			// The first screen shows the preview of the reward, nothing claimed yet.
			Assert.Equal(new[] { "previewRewardItemIcons0/quantityLabel: 50" }, Game.Shown("UIRoot/WorldUI/RewardedVideo/").Where(l => l.Contains("quantityLabel")));
			Game.Tap(ui.transform.Find("mainButton"));
			EngineLoop.Run(3);
			Assert.Equal("ClaimAndWatchAnother", ScreenState);
			Assert.Contains(Host.Dump(), l => l.EndsWith("/rewardedItemIcon/quantityLabel: 50"));
			// One watch time is recorded for the hud placement, and the reward was claimed at
			// once, so nothing is pending.
			Assert.Single(Data.Get<List<object>>(KittyDataManager.State, "ads.placements.hud.wts"));
			Assert.Empty(KittyServices.Ads.PendingRewards);
			// Each ad adds 50 soft currency: 1000 becomes 1050, then 1100.
			Assert.Equal(1050, Soft);
			// Each watched ad's loot is claimed at once; the second watch reaches the quota.
			Game.Tap(ui.transform.Find("mainButton"));
			EngineLoop.Run(3);
			Assert.Equal(1100, Soft);
			// The quota is reached: the claimed reward shows, no next one.
			Assert.Equal(new[] { "rewardedItemIcon/quantityLabel: 50" }, Game.Shown("UIRoot/WorldUI/RewardedVideo/").Where(l => l.Contains("quantityLabel")));
			Game.Tap(ui.transform.Find("closeButton"));
			EngineLoop.Run(60);
			Assert.Empty(All<RewardedVideoUI>());
			Assert.Contains("UIRoot/WorldUI/softCurrencyWidget/progressBarWidget/valuesWidget/label: 1100 of 5000", Host.Dump());
			// The placement's quota is reached, so the button stays hidden after the screen
			// closes.
			Assert.False(button.activeSelf);
		}

		[Fact]
		public void AdThatCannotShowOrIsNotThereEndsInAPopup()
		{
			Game.Boot();
			RewardedVideoOfferLauncher launcher = HudButton().GetComponent<RewardedVideoOfferLauncher>();
			Game.Tap(launcher);
			Game.RunUntil(() => All<RewardedVideoUI>().Length > 0, 5);
			// The video becomes unavailable after the screen has opened, so the main button fails
			// and shows a popup.
			Video(false);
			Game.Tap(All<RewardedVideoUI>()[0].transform.Find("mainButton"));
			EngineLoop.Run(3);
			Assert.Equal("The video could not be played.", PopupBody);
			// A failed showing records no watch time.
			Assert.False(Data.Has(KittyDataManager.State, "ads.placements.hud.wts"));
			Game.TapPopupButton("button1");
			EngineLoop.Run(1);
			Assert.Empty(All<RewardedVideoUI>());
			launcher.Launch();
			EngineLoop.Run(3);
			// Launching with no video available shows the no-videos message, and no screen is left
			// open.
			Assert.Equal("No videos to watch right now. Try again later.", PopupBody);
			Game.TapPopupButton("button1");
			EngineLoop.Run(1);
			Assert.Empty(All<RewardedVideoUI>());
		}

		[Fact]
		public void AdRulesDecideAvailabilityInOrder()
		{
			Game.Boot();
			Video(false);
			IAdManager ads = KittyServices.Ads;
			Func<string, int, AdAvailableResult> check = (id, gems) => KittyServices.Ads.IsAdAvailable(new AdContext { Type = AdType.RewardedVideo, PlacementId = id, Gems = gems });
			// Rewarded video is not available, so the answer is NoInventory.
			Assert.Equal(AdAvailableResult.NoInventory, check("hud", 0));
			Video(true);
			Assert.Equal(AdAvailableResult.Available, check("hud", 1000));
			// 1000 gems pass and 1001 fail, so the placement's gem bound lies between them.
			Assert.Equal(AdAvailableResult.UnmetRequirements, check("hud", 1001));
			// "shop" is not a rewarded-video placement, and GetAd returns an InvalidAdTask for
			// both unknown combinations.
			Assert.Equal(AdAvailableResult.InvalidPlacement, check("shop", 0));
			Assert.IsType<InvalidAdTask>(ads.GetAd(AdType.OfferWall, "hud"));
			Assert.IsType<InvalidAdTask>(ads.GetAd(AdType.RewardedVideo, "shop"));
			// Two started tasks leave two pending rewards and use up the placement's quota.
			for (int i = 0; i < 2; i++)
			{
				IAdTask task = ads.GetAd(AdType.RewardedVideo, "hud");
				Assert.Equal("hud-IronSource", task.TrackingItemId);
				task.StartTask();
				EngineLoop.Run(3);
			}
			Assert.Equal(2, ads.PendingRewards.Count);
			Assert.Equal(AdAvailableResult.ExceededQuota, check("hud", 0));
			// A spender has a quota of its own and skips the video, so needs no inventory.
			int changes = 0;
			ads.AdAvailabilityChanged += (s, e) => changes++;
			// Becoming a spender raises AdAvailabilityChanged once.
			PlayerModel.Instance.OnIAPSuccess();
			GlobalEventDispatcher.DispatchEvent("IAP_SUCCEEDED", null);
			Assert.Equal(1, changes);
			Video(false);
			// A spender has its own quota, so the ad is available even with no video.
			Assert.Equal(AdAvailableResult.Available, check("hud", 0));
			IAdTask skip = ads.GetAd(AdType.RewardedVideo, "hud");
			// The spender's task is fast-forwarded, and starting it once uses up that quota.
			Assert.True(skip.FastForwarded);
			skip.StartTask();
			Assert.Equal(AdAvailableResult.ExceededQuota, check("hud", 0));
			Config("ads.placements.hud.enabled", false);
			// The config change takes effect only after the services are initialised again.
			KittyServices.Init();
			Assert.Equal(AdAvailableResult.PlacementDisabled, check("hud", 0));
		}

		[Fact]
		public void AdsServiceStartsWithTheGameAndStops()
		{
			Game.Boot();
			// Booting starts the ads service, which adds its event object with a
			// MonoBehaviourProxy.
			Assert.NotNull(GameObject.Find("IronSourceEvents").GetComponent<MonoBehaviourProxy>());
			int changes = 0;
			KittyServices.Ads.AdAvailabilityChanged += (s, e) => changes++;
			Video(false);
			PlayerModel.Instance.XpAdd(10).Apply();
			// Hiding the video and levelling up each raise one change.
			Assert.Equal(2, changes);
			KittyServices.Dispose();
			EngineLoop.Step();
			// After Dispose and one frame, both the service and its event object are gone.
			Assert.Null(KittyServices.Ads);
			Assert.Null(GameObject.Find("IronSourceEvents"));
			Video(true);
			GlobalEventDispatcher.DispatchEvent("IAP_SUCCEEDED", null);
			PlayerModel.Instance.XpAdd(20).Apply();
			// Availability and level changes made after Dispose raise nothing further.
			Assert.Equal(2, changes);
		}

		[Fact]
		public void AppReviewAsksFirstThenOpensTheStoreReview()
		{
			Game.Boot();
			int completed = 0;
			new AppReviewCoordinator("settings", () => completed++).BeginReviewFlow();
			Assert.True(WasTracked("Rate game"));
			// The "yes" answer tracks the store visit and completes the flow.
			EtceteraAndroidManager.alertButtonClicked(LocalizationUtils.Get("enjoy-cta-yes"));
			Assert.True(WasTracked("Rate game visit"));
			Assert.Equal(1, completed);
			Tracked.Clear();
			new AppReviewCoordinator("settings", () => completed++).BeginReviewFlow();
			// The "no" answer completes the flow without a visit.
			EtceteraAndroidManager.alertButtonClicked(LocalizationUtils.Get("enjoy-cta-no"));
			Assert.Equal(2, completed);
			Assert.False(WasTracked("Rate game visit"));
			// Dismissed by the back key it is done too, and a later alert's button is none of its business.
			new AppReviewCoordinator("settings", () => completed++).BeginReviewFlow();
			EtceteraAndroidManager.alertCancelled();
			Assert.Equal(3, completed);
			// The flow was already completed by the cancel, so this later button press leaves the
			// count at 3.
			EtceteraAndroidManager.alertButtonClicked(LocalizationUtils.Get("enjoy-cta-no"));
			Assert.Equal(3, completed);
		}

		[Fact]
		public void NativeLegacyReceiptReachesTheStoreManager()
		{
			OpenShop();
			// The message text is split at "|" into the receipt and its order id.
			GameObject.Find("PurchaseListener").SendMessage("PurchaseLegacyReceipt", "receipt-data|GPA.9");
			var receipts = (Dictionary<string, string>)Field(IAPManager.Instance, "legacyReceipts");
			// The receipt is stored under its order id in the manager's legacyReceipts.
			Assert.Equal("receipt-data", receipts["GPA.9"]);
		}
	}
}
