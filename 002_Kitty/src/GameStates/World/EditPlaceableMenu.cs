using System;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The panel shown over a placeable being placed or edited: rotate, store, cancel and confirm
	/// (confirm only on a valid position), and the progress of a long-press select.
	/// </summary>
	public class EditPlaceableMenu : MonoBehaviour
	{
		[SerializeField] private UIButton rotateButton;
		[SerializeField] private UIButton storeButton;
		[SerializeField] private UIButton cancelButton;
		[SerializeField] private UIButton confirmButton;
		[SerializeField] private UIProgressBar selectProgressBar;

		private Transform placeableTransform;

		public void Init(Action onRotate, Action onStore, Action onCancel, Action onConfirm)
		{
			EventDelegate.Set(rotateButton.onClick, onRotate.Invoke);
			EventDelegate.Set(storeButton.onClick, onStore.Invoke);
			EventDelegate.Set(cancelButton.onClick, onCancel.Invoke);
			EventDelegate.Set(confirmButton.onClick, onConfirm.Invoke);
		}

		public void EnableEditing(Transform placeableTransform)
		{
			this.placeableTransform = placeableTransform;
			gameObject.SetActive(true);
		}

		public void SetEditingState(bool validPosition)
		{
			confirmButton.isEnabled = validPosition;
		}

		public void DisableEditing()
		{
			placeableTransform = null;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the bar while value is above 0, with the panel (which stays while editing).
		/// </summary>
		public void UpdateSelectProgressBar(Transform placeableTransform, float value)
		{
			gameObject.SetActive(value > 0f || this.placeableTransform != null);
			selectProgressBar.gameObject.SetActive(value > 0f);
			selectProgressBar.value = value;
		}

		public void Dispose()
		{
			rotateButton.onClick.Clear();
			storeButton.onClick.Clear();
			cancelButton.onClick.Clear();
			confirmButton.onClick.Clear();
		}
	}
}
