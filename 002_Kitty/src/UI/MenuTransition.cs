using System;
using UnityEngine;

namespace Kitty.UI
{
	/// <summary>
	/// A menu's way in or out; the callback (may be null) runs when it is done.
	/// </summary>
	public class MenuTransition : MonoBehaviour
	{
		public void TransitionIn(Action onComplete)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}

		public void TransitionOut(Action onComplete)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
