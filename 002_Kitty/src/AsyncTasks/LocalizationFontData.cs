using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Kitty.AsyncTasks
{
	/// <summary>
	/// The font of the loaded language: its font asset, the material variants matched by the
	/// suffix after the last '_', and whether it honours line spacing.
	/// </summary>
	public class LocalizationFontData
	{
		public TMP_FontAsset FontAsset;
		public IEnumerable<Material> Materials;
		public bool SupportsLineSpacing;
	}
}
