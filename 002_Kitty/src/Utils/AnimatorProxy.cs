using System;
using UnityEngine;

namespace Kitty.Utils
{
	/// <summary>
	/// Sits beside an animated object; the clips' animation events call OnAnimationComplete with
	/// the clip name.
	/// </summary>
	public class AnimatorProxy : MonoBehaviour
	{
		public event Action<string> AnimationComplete;

		public void OnAnimationComplete(string animation)
		{
			if (AnimationComplete != null)
			{
				AnimationComplete(animation);
			}
		}

		public void ClearAllEvents()
		{
			AnimationComplete = null;
		}
	}
}
