using System;
using UnityEngine;

namespace Kitty.UI
{
	/// <summary>
	/// A menu's way in (it shows the object it is on) or out; the callback (may be null) runs when it is done.
	/// </summary>
	public class MenuTransition : MonoBehaviour
	{
		public void TransitionIn(Action onComplete)
		{
			gameObject.SetActive(true);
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
