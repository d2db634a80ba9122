using System;
using Kitty.DataModel;
using Kitty.UI;
using UnityEngine;

namespace Kitty.GameStates.World
{
	public class AdditionalSettingsMenu: BaseMenu, IDisposable
	{
		public readonly static string ASSET_ID = "SettingsUI_Additional";
		
		[Header("UI Variables")]
		[SerializeField][Tooltip("The ScrollView containing all the setting buttons.")] private UIScrollView buttonScrollView;
		[SerializeField][Tooltip("The UI Toggle for confirming premium currency spending.")] private UIToggle confirmPremiumCurrencySpendUIToggle;
		[SerializeField][Tooltip("The UI Toggle for opting out of club competitions.")] private UIToggle optOutOfClubCompetitions;
		
		private bool handleSetConfirmPremiumCurrency;

		public override void Init(Action onClosedCallback)
		{
			base.Init(onClosedCallback);

			// Every button in the list except the gem-spend toggle is disabled.
			VelvoVikUIButton[] buttons = this.buttonScrollView.gameObject.GetComponentsInChildren<VelvoVikUIButton>();
			
			for (int i =0; i < buttons.Length; i++)
			{
				if (buttons[i].gameObject != this.confirmPremiumCurrencySpendUIToggle.gameObject)
				{
					buttons[i].enabled = false;
				}
			}

			// Setting the value can fire the click handler, so the guard flag is still false here
			// and the stored setting is not written back during init.
			this.confirmPremiumCurrencySpendUIToggle.value = PlayerModel.Instance.ConfirmGemSpend;
			this.handleSetConfirmPremiumCurrency = true;
		}

		/// <summary>
		/// Called when on the toggle for confirming premium currency (gem) spending is
		/// clicked. May be called as a result of forced toggling of the toggle for,
		/// example initialization, so we explicitly check for that and abort in that case.
		/// </summary>
		public void OnConfirmPremiumCurrencySpendButtonClick()
		{
			if (this.handleSetConfirmPremiumCurrency)
			{
				PlayerModel.Instance.ConfirmGemSpend = this.confirmPremiumCurrencySpendUIToggle.value;
			}
		}

		public void OnOptOutOfClubCompetitionsButtonClick(){}
	}
}
