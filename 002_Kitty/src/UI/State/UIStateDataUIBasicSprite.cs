/*
 * Adds the settings shared by NGUI basic sprites on top of the widget state data: flip, the
 * per-region draw types, fill direction and amount, invert and gradient colors. Store and apply
 * each call the widget base first, so size, pivot and anchors are handled before these sprite
 * settings. The sprite, texture and 2D-sprite state data classes extend it again in the same way.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;

	[Serializable]
	public class UIStateDataUIBasicSprite : UIStateDataUIWidget {
		[SerializeField] UIBasicSprite.Flip flip;
		[SerializeField] UIBasicSprite.AdvancedType leftType;
		[SerializeField] UIBasicSprite.AdvancedType rightType;
		[SerializeField] UIBasicSprite.AdvancedType topType;
		[SerializeField] UIBasicSprite.AdvancedType bottomType;
		[SerializeField] UIBasicSprite.AdvancedType centerType;
		[SerializeField] UIBasicSprite.FillDirection fillDirection;
		/// <summary>
		/// Stored exactly as read from the sprite; no range check is made here.
		/// </summary>
		[SerializeField] float fillAmount;
		[SerializeField] bool invert;
		[SerializeField] bool applyGradient;
		[SerializeField] Color gradientTop;
		[SerializeField] Color gradientBottom;

		public override Type ComponentType { get { return typeof(UIBasicSprite); } }

		/// <summary>
		/// The base reads the UIWidget part first. This part then needs a UIBasicSprite on the
		/// object, or the reads throw.
		/// </summary>
		public override void StoreStateData(GameObject targetObject) {
			base.StoreStateData(targetObject);

			UIBasicSprite basicSprite = targetObject.GetComponent<UIBasicSprite>();

			this.flip = basicSprite.flip;
			this.leftType = basicSprite.leftType;
			this.rightType = basicSprite.rightType;
			this.topType = basicSprite.topType;
			this.bottomType = basicSprite.bottomType;
			this.centerType = basicSprite.centerType;
			this.fillDirection = basicSprite.fillDirection;
			this.fillAmount = basicSprite.fillAmount;
			this.invert = basicSprite.invert;
			this.applyGradient = basicSprite.applyGradient;
			this.gradientTop = basicSprite.gradientTop;
			this.gradientBottom = basicSprite.gradientBottom;
		}

		/// <summary>
		/// Applies in three steps: the widget part first, then the sprite settings, then
		/// re-anchoring.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
			base.ApplyStateData(targetObject);

			UIBasicSprite basicSprite = targetObject.GetComponent<UIBasicSprite>();

			basicSprite.flip = this.flip;
			basicSprite.leftType = this.leftType;
			basicSprite.rightType = this.rightType;
			basicSprite.topType = this.topType;
			basicSprite.bottomType = this.bottomType;
			basicSprite.centerType = this.centerType;
			basicSprite.fillDirection = this.fillDirection;
			basicSprite.fillAmount = this.fillAmount;
			basicSprite.invert = this.invert;
			basicSprite.applyGradient = this.applyGradient;
			basicSprite.gradientTop = this.gradientTop;
			basicSprite.gradientBottom = this.gradientBottom;
			// Re-anchoring comes after every property is set, so the anchors the widget base
			// restored are evaluated with the final sprite settings.
			basicSprite.ResetAndUpdateAnchors();
		}
	}
}
