using System;
using Kitty.UI.State;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.UI
{
	/// <summary>
	/// A story speech bubble: body and footer texts from language keys, placed by its anchoring state.
	/// A click hides it (HiddenEvent) when it destroys on click.
	/// </summary>
	public class NarrativeSpeechBubble : MonoBehaviour
	{
		[SerializeField] private TextMeshPro bodyLabel;
		[SerializeField] private TextMeshPro footerLabel;
		[SerializeField] private UIStateController anchoringStateController;

		public event Action<NarrativeSpeechBubble> HiddenEvent;

		private bool destroyOnClick;
		private string iconId;

		public void Init(string bodyTextId, string footerTextId, string anchoringState, bool destroyOnClick, string iconId)
		{
			bodyLabel.text = LocalizationUtils.Get(bodyTextId);
			footerLabel.text = string.IsNullOrEmpty(footerTextId) ? string.Empty : LocalizationUtils.Get(footerTextId);
			anchoringStateController.ChangeState(anchoringState);
			this.destroyOnClick = destroyOnClick;
			this.iconId = iconId;
		}

		void OnClick()
		{
			if (destroyOnClick && HiddenEvent != null)
			{
				HiddenEvent(this);
			}
		}

		/// <summary>
		/// Raises no HiddenEvent: the manager disposes bubbles while it walks its list.
		/// </summary>
		public void Dispose()
		{
			HiddenEvent = null;
		}
	}
}
