/*
 * Opens the settings menus from the HUD and checks what they show, what they change on the player
 * and in saved state, and that closing them destroys them. The language test changes a static
 * localization manager that outlives the test, so it runs inside try/finally and restores English
 * afterwards. The last test calls the FTUE factory helpers directly and checks the depth, alpha,
 * size and parenting they set on the widgets they create. All lookups go through Find, which
 * returns null once a menu is gone; the close checks rely on that.
 */
using System.Linq;
using Example;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.UI.Settings;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class SettingsTests
	{
		static WorldUI Ui { get { return Game.World.Container; } }

		/// <summary>
		/// Returns the field untyped, so each caller casts to the widget type it expects.
		/// </summary>
		static object Field(object target, string field)
		{
			return Game.Field<object>(target, field);
		}

		/// <summary>
		/// Returns the first live component of that type, or null, which is how the close checks
		/// tell that a menu has gone.
		/// </summary>
		static T Find<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().FirstOrDefault();
		}

		// The HUD settings button is tapped.
		static SettingsMenu OpenSettings()
		{
			Game.Tap(Ui.SettingsRegion);
			return Find<SettingsMenu>();
		}

		static void TapButton(Component menu, string button)
		{
			Game.Tap(menu.transform.Find(button));
		}

		// The settings menu's language button opens the selector: its entries.
		static LanguageSelectorEntry[] OpenLanguages()
		{
			TapButton(Find<SettingsMenu>(), "languageButton");
			// Entries are read from the layout group rather than from the whole scene, so the
			// inactive template entry is not counted.
			return ((UILayout)Field(Find<LanguageSelectorMenu>(), "languageEntryLayoutGroup")).GetComponentsInChildren<LanguageSelectorEntry>();
		}

		[Fact]
		public void TheHudButtonOpensTheSettingsMenuAndItsCloseRemovesIt()
		{
			Game.Boot();
			SettingsMenu menu = OpenSettings();
			Assert.True(menu.gameObject.activeInHierarchy);
			Assert.Equal("English", ((UILabel)Field(menu, "languageLabel")).text);
			// The icon is checked by asset id, so the test does not depend on the texture having
			// loaded.
			Assert.Equal("UI_Language_English", ((UIAsyncTexture)Field(menu, "languageIcon")).TextureAssetId);
			// The menu covers the world: a tap on the chest under it does nothing.
			Host.Drag("lockbox-common", 0, 0);
			EngineLoop.Run(5);
			// Five frames give any popup the tap could open time to appear before its absence is
			// asserted.
			Assert.Null(Find<Kitty.GameStates.WorldViewer.UI.Lockboxes.LockboxConfirmationPopup>());

			TapButton(menu, "closeButton");
			Assert.Null(Find<SettingsMenu>());
		}

		[Fact]
		public void TheGemSpendSwitchIsSavedWithThePlayer()
		{
			Game.Boot();
			OpenSettings();
			TapButton(Find<SettingsMenu>(), "moreSettingsButton");
			AdditionalSettingsMenu menu = Find<AdditionalSettingsMenu>();
			// The switch starts on; one tap must clear both the live player flag and the saved
			// account value.
			UIToggle toggle = (UIToggle)Field(menu, "confirmPremiumCurrencySpendUIToggle");
			Assert.True(toggle.value);
			// The player taps it.
			Game.Tap(toggle);
			Assert.False(PlayerModel.Instance.ConfirmGemSpend);
			Assert.False(Data.Get<bool>(KittyDataManager.State, "account.confirmgemspend"));

			TapButton(menu, "closeButton");
			Assert.Null(Find<AdditionalSettingsMenu>());
		}

		[Fact]
		public void AChosenLanguageIsShownSavedAndUsedAtTheNextStart()
		{
			Game.Boot();
			// The finally block restores English even when an assertion fails, because the
			// localization manager is shared by every later test.
			try
			{
				SettingsMenu settings = OpenSettings();
				LanguageSelectorEntry[] entries = OpenLanguages();
				LanguageSelectorMenu menu = Find<LanguageSelectorMenu>();
				// Entry order follows the keys of the icon table, so indexes are fixed: 0 is
				// English (current), 1 Spanish, 2 French, 3 German.
				Assert.Equal(KittyLocalizationManager.LanuageIconAssetIds.Keys, entries.Select(e => e.LanguageCode));
				Assert.Equal("UI_Language_French", ((UIAsyncTexture)Field(entries[2], "iconAsyncTexture")).TextureAssetId);
				// The template the entries are cloned from stays hidden.
				Assert.False(((Component)Field(menu, "languageEntryTemplate")).gameObject.activeSelf);

				// The current language changes nothing.
				Game.Tap(entries[0]);
				Assert.NotNull(Find<LanguageSelectorMenu>());

				Game.Tap(entries[1]);
				// Picking a different language closes the selector and updates the settings menu
				// it was opened from.
				Assert.Null(Find<LanguageSelectorMenu>());
				Assert.Equal("es", KittyLocalizationManager.Instance.CurrentLanguageCode);
				Assert.Equal("Español", ((UILabel)Field(settings, "languageLabel")).text);
				Assert.Equal("UI_Language_Spanish", ((UIAsyncTexture)Field(settings, "languageIcon")).TextureAssetId);
				// A localized string lookup proves the switch reached the string tables and not
				// just the labels.
				Assert.Equal("Ninguno", LocalizationUtils.Get("none"));
				// The selector closed after the last choice, so it is reopened to pick German.
				Game.Tap(OpenLanguages()[3]);
				Assert.Equal("de", KittyLocalizationManager.Instance.CurrentLanguageCode);
				Assert.Equal("Deutsch", ((UILabel)Field(settings, "languageLabel")).text);
				Assert.Equal("Keine", LocalizationUtils.Get("none"));

				// A new start with the saved choice.
				string saved = PlayerPrefs.GetString("I2 Language");
				// Setting English in memory first means the later "de" can only come from the
				// saved preference.
				KittyLocalizationManager.Instance.CurrentLanguageCode = "en";
				Game.Reset();
				PlayerPrefs.SetString("I2 Language", saved);
				Host.Boot();
				// The restart is complete once a world exists whose action state machine is idle.
				Game.RunUntil(() => Game.World != null && Game.World.ActionStateMachine.CurrentState is IdleAction);
				Assert.Equal("de", KittyLocalizationManager.Instance.CurrentLanguageCode);
			}
			finally
			{
				KittyLocalizationManager.Instance.CurrentLanguageCode = "en";
			}
		}

		[Fact]
		public void TheHandWidgetTakesItsDepthAlphaIconAndChild()
		{
			Game.Boot();
			// Creates a hand at depth 10 and alpha 0.5 with a 64-wide icon; no height is passed
			// here.
			FTUEHandWidget hand = FTUEUtils.CreateFTUEHandWidget(Ui.transform, 10, "IconFish", 0.5f, 64);
			Assert.Equal(Ui.transform, hand.transform.parent);
			Assert.Equal(Vector3.zero, hand.transform.localPosition);
			UIWidget handWidget = (UIWidget)Field(hand, "handWidget");
			Assert.Equal(10, handWidget.depth);
			// The icon container sits one depth above the hand: 10 gives 11.
			Assert.Equal(11, hand.IconContainer.depth);
			Assert.Equal(0.5f, handWidget.alpha);
			Assert.Equal("IconFish", ((UIAsyncTexture)Field(hand, "icon")).TextureAssetId);
			Assert.Equal(64, hand.IconContainer.width);
			// 100 is the height the container has when none is given.
			Assert.Equal(100, hand.IconContainer.height);

			UI2DSprite sprite = FTUEUtils.CreateUI2DSprite(new Texture2D(40, 20) { name = "Fish" });
			Assert.Equal("Fish", sprite.name);
			// The sprite covers the whole 40 by 20 texture, starting at the origin.
			Assert.Equal(new Rect(0f, 0f, 40f, 20f), sprite.sprite2D.rect);
			Assert.Equal(40, sprite.width);
			// With width -1 and height 16, the sprite is moved under the icon container; its width
			// stays 40 and only its height becomes 16.
			FTUEHandWidget holder = FTUEUtils.CreateFTUEHandWidget(Ui.transform, 3, sprite, 1f, -1, 16);
			Assert.Equal(holder.IconContainer.transform, sprite.transform.parent);
			Assert.Equal(40, sprite.width);
			Assert.Equal(16, sprite.height);
			// A point of the UI, in the hand's parent space, flat on the UI plane.
			Vector3 point = FTUEUtils.GetRelativeUIPoint(hand.transform, Ui.transform.TransformPoint(new Vector3(3f, 4f, 5f)), false);
			// The point (3, 4, 5) in UI space comes back as (3, 4, 0); the z is dropped, and the
			// check allows a 0.001 float tolerance.
			Assert.True((point - new Vector3(3f, 4f, 0f)).magnitude < 0.001f, point.ToString());
		}
	}
}
