/*
 * Adds an NGUI UILabel's font size, text, overflow method, alignment and gradient to the widget
 * state data. The widget part is stored and applied first.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;

	[Serializable]
	public class UIStateDataUILabel : UIStateDataUIWidget {
		[SerializeField] int fontSize;
		[SerializeField] string text;
		[SerializeField] UILabel.Overflow overflowMethod;
		[SerializeField] NGUIText.Alignment alignment;
		[SerializeField] bool applyGradient;
		[SerializeField] Color gradientTop;
		[SerializeField] Color gradientBottom;

		public override Type ComponentType { get { return typeof(UILabel); } }

		/// <summary>
		/// The widget base reads from the UIWidget on the object. This part then reads the UILabel,
		/// which must be present or the reads throw.
		/// </summary>
		public override void StoreStateData(GameObject targetObject) {
			base.StoreStateData(targetObject);

			UILabel label = targetObject.GetComponent<UILabel>();

			this.fontSize = label.fontSize;
			this.text = label.text;
			this.overflowMethod = label.overflowMethod;
			this.alignment = label.alignment;
			this.applyGradient = label.applyGradient;
			this.gradientTop = label.gradientTop;
			this.gradientBottom = label.gradientBottom;
		}

		/// <summary>
		/// Font size, text and overflow are assigned after the base has restored width, height and
		/// anchors, so they act within that restored geometry.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
			base.ApplyStateData(targetObject);

			UILabel label = targetObject.GetComponent<UILabel>();

			label.fontSize = this.fontSize;
			label.text = this.text;
			label.overflowMethod = this.overflowMethod;
			label.alignment = this.alignment;
			label.applyGradient = this.applyGradient;
			label.gradientTop = this.gradientTop;
			label.gradientBottom = this.gradientBottom;
		}
	}
}
