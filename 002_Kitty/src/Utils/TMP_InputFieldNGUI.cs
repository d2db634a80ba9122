using TMPro;
using UnityEngine;

namespace Kitty.Utils
{
	/// <summary>
	/// A text input drawn with a TextMeshPro label; the default text shows while the input is
	/// empty. While selected (NGUI selects it on a press) it takes the typed text; the first key
	/// after the selection replaces the whole text, as NGUI selects all of it on focus.
	/// </summary>
	public class TMP_InputFieldNGUI : MonoBehaviour
	{
		[SerializeField] private TextMeshPro textLabel;
		[SerializeField] private string defaultText = "";

		private string value = "";
		private bool selected;
		private bool allSelected;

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

		void OnSelect(bool isSelected)
		{
			selected = allSelected = isSelected;
		}

		// A hidden input loses the focus: a press when it shows again selects it anew.
		void OnDisable()
		{
			if (selected)
			{
				UICamera.selectedObject = null;
			}
			selected = false;
		}

		void Update()
		{
			string typed = Input.inputString;
			if (!selected || typed.Length == 0)
			{
				return;
			}
			string edited = allSelected ? "" : value;
			allSelected = false;
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					edited = edited.Length > 0 ? edited.Substring(0, edited.Length - 1) : edited;
				}
				else if (c != '\n' && c != '\r')
				{
					edited += c;
				}
			}
			text = edited;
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
