using Kitty.Managers;
using Kitty.UI.State;
using UnityEngine;

namespace Kitty.UI.Popup
{
	/// <summary>
	/// The view of the "generic" popup: title, body and one or two buttons, each with its text and style
	/// (PopupDataKeys); button 1 or 2 closes the popup with that button.
	/// </summary>
	public class GenericPopup : BasePopup
	{
		public enum ButtonStyle
		{
			Neutral
		}

		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel bodyLabel;
		[SerializeField] private UILabel button1Label;
		[SerializeField] private UIStateController button1StyleController;
		[SerializeField] private UIButton button2;
		[SerializeField] private UILabel button2Label;
		[SerializeField] private UIStateController button2StyleController;

		public override void Show(QueuedPopup popup)
		{
			titleLabel.text = popup.Data.Get<string>(PopupDataKeys.TitleText);
			bodyLabel.text = popup.Data.Get<string>(PopupDataKeys.BodyText);
			button1Label.text = popup.Data.Get<string>(PopupDataKeys.Button1Text);
			button1StyleController.ChangeState(popup.Data.Get<ButtonStyle>(PopupDataKeys.Button1Style).ToString());
			button2.gameObject.SetActive(popup.Data.Get<int>(PopupDataKeys.NumButtons) > 1);
			button2Label.text = popup.Data.Get<string>(PopupDataKeys.Button2Text);
			button2StyleController.ChangeState(popup.Data.Get<ButtonStyle>(PopupDataKeys.Button2Style).ToString());
			base.Show(popup);
		}

		public void OnButton1Pressed()
		{
			Close(1);
		}

		public void OnButton2Pressed()
		{
			Close(2);
		}
	}
}
