using System;
using UnityEngine;

namespace Kitty.UI
{
	/// <summary>
	/// Plays a clip and calls back when it has finished; clips finish at once here.
	/// </summary>
	public class AnimationCoordinator : MonoBehaviour
	{
		[SerializeField]
		private Animation clipAnimation;

		public void Play(string clip, Action onDone)
		{
			if (clipAnimation != null)
			{
				clipAnimation.Play(clip);
			}
			if (onDone != null)
			{
				onDone();
			}
		}
	}
}
