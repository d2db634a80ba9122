using Kitty.UI;

namespace Kitty.GameStates.World.UI.Settings
{
	/// <summary>
	/// The settings menu; its buttons open the additional settings and the language selector.
	/// </summary>
	public class SettingsMenu : BaseMenu
	{
		public static readonly string ASSET_ID = "SettingsUI";

		public void OnAdditionalSettingsButtonClicked()
		{
			WorldUI.Instance.ShowAdditionalSettingsMenu();
		}

		public void OnLanguageButtonClicked()
		{
			WorldUI.Instance.ShowLanguageSelectorMenu(null);
		}
	}
}
