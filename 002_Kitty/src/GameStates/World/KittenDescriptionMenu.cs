/*
 * Fills the tooltip's label with a kitten's localized name and holds the kitten and close callback
 * until Dispose.
 */
using System;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The tooltip describing a tapped kitten: its name.
	/// </summary>
	public class KittenDescriptionMenu : MonoBehaviour
	{
		[SerializeField] private TextMeshPro nameLabel;

		private Kitten kitten;
		private Action onClosed;

		public void Init(Kitten kitten, Action onClosed)
		{
			this.kitten = kitten;
			this.onClosed = onClosed;
			nameLabel.text = LocalizationUtils.Get(kitten.CharacterDef.DisplayNameId);
		}

		public void Dispose()
		{
			kitten = null;
			// Both references are dropped so the tooltip holds nothing after disposal.
			onClosed = null;
		}
	}
}
