using System;
using Kitty.Managers;
using Kitty.UI;
using UnityEngine;

namespace Kitty.GameStates.World.UI.Settings
{
	/// <summary>
	/// The settings menu: shows the current language (flag and name) and opens the additional
	/// settings and the language selector; the language shown follows a change.
	/// </summary>
	public class SettingsMenu : BaseMenu
	{
		public static readonly string ASSET_ID = "SettingsUI";

		[SerializeField] private UIAsyncTexture languageIcon;
		[SerializeField] private UILabel languageLabel;

		public override void Init(Action onClosed)
		{
			base.Init(onClosed);
			ShowCurrentLanguage();
		}

		public void OnAdditionalSettingsButtonClicked()
		{
			WorldUI.Instance.ShowAdditionalSettingsMenu();
		}

		public void OnLanguageButtonClicked()
		{
			WorldUI.Instance.ShowLanguageSelectorMenu(ShowCurrentLanguage);
		}

		private void ShowCurrentLanguage()
		{
			KittyLocalizationManager languages = KittyLocalizationManager.Instance;
			languageIcon.SetTextureAssetId(languages.CurrentLanguageIconAssetId);
			languageLabel.text = languages.GetLocalizedLanguageName(languages.CurrentLanguageCode);
		}
	}
}
