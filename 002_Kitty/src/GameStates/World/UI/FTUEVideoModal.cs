using System;
using UnityEngine;

namespace Kitty.GameStates.World.UI
{
	/// <summary>
	/// Plays a first-time video (prefab "FTUEVideoPopup"); onComplete runs when it is closed.
	/// </summary>
	public class FTUEVideoModal : MonoBehaviour
	{
		private Action onComplete;

		/// <summary>
		/// False when there is no video to play; the caller then disposes the modal.
		/// </summary>
		public bool Init(string videoId, Action onComplete)
		{
			if (string.IsNullOrEmpty(videoId))
			{
				return false;
			}
			this.onComplete = onComplete;
			gameObject.SetActive(true);
			return true;
		}

		/// <summary>
		/// The modal's close button, also reached when the video ends.
		/// </summary>
		public void OnClosePressed()
		{
			Action callback = onComplete;
			onComplete = null;
			if (callback != null)
			{
				callback();
			}
		}

		public void Dispose()
		{
			onComplete = null;
		}
	}
}
