using System;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The tooltip describing a tapped kitten.
	/// </summary>
	public class KittenDescriptionMenu : MonoBehaviour
	{
		private Kitten kitten;
		private Action onClosed;

		public void Init(Kitten kitten, Action onClosed)
		{
			this.kitten = kitten;
			this.onClosed = onClosed;
		}

		public void Dispose()
		{
			kitten = null;
			onClosed = null;
		}
	}
}
