using System;
using UnityEngine;

namespace Kitty.UI
{
	/// <summary>
	/// A menu: Show turns it on; Hide turns it off and completes the hide, which runs
	/// callbacksToCallOnHidden and then the callback given to Init.
	/// </summary>
	public class BaseMenu : MonoBehaviour
	{
		public Action callbacksToCallOnHidden;

		protected Action onClosedCallback;
		protected bool closeOnVeilClick;

		public virtual void Init(Action onClosed)
		{
			onClosedCallback = onClosed;
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Hide(bool immediate = false)
		{
			gameObject.SetActive(false);
			OnHideComplete();
		}

		public virtual void Dispose()
		{
		}

		/// <summary>The menu's close button.</summary>
		public virtual void OnCloseButtonPressed()
		{
			Hide();
		}

		public void EnableCloseOnVeilClick(bool enable)
		{
			closeOnVeilClick = enable;
		}

		protected virtual void OnHideComplete()
		{
			if (callbacksToCallOnHidden != null)
			{
				callbacksToCallOnHidden();
			}
			if (onClosedCallback != null)
			{
				onClosedCallback();
			}
		}
	}
}
