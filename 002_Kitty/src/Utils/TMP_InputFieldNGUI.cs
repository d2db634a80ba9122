using TMPro;
using UnityEngine;

namespace Kitty.Utils
{
	/// <summary>
	/// A text input drawn with a TextMeshPro label; the default text shows while the input is
	/// empty.
	/// </summary>
	public class TMP_InputFieldNGUI : MonoBehaviour
	{
		[SerializeField] private TextMeshPro textLabel;
		[SerializeField] private string defaultText = "";

		private string value = "";

		public string text
		{
			get { return value; }
			set
			{
				this.value = value ?? "";
				ResetTextField();
			}
		}

		public bool IsDefaultText
		{
			get { return value.Length == 0; }
		}

		/// <summary>
		/// Shows the current text again (or the default text when empty).
		/// </summary>
		public void ResetTextField()
		{
			textLabel.text = IsDefaultText ? defaultText : value;
		}

		public void ClampToCharLimit(int limit)
		{
			if (value.Length > limit)
			{
				text = value.Substring(0, limit);
			}
		}
	}
}
