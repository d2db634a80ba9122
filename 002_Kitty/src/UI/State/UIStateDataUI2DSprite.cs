/*
 * Extends the basic-sprite state data with a UI2DSprite's Unity sprite, material and shader. The
 * base widget and sprite settings are stored and applied first, then these three.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;

	[Serializable]
	public class UIStateDataUI2DSprite : UIStateDataUIBasicSprite {
		[SerializeField] Sprite mSprite;
		[SerializeField] Material mMat;
		[SerializeField] Shader mShader;

		public override System.Type ComponentType { get { return typeof(UI2DSprite); } }

		public override void StoreStateData(GameObject targetObject) {
			base.StoreStateData(targetObject);

			UI2DSprite sprite = targetObject.GetComponent<UI2DSprite>();

			this.mSprite = sprite.sprite2D;
			this.mMat = sprite.material;
			this.mShader = sprite.shader;
		}

		/// <summary>
		/// The base apply runs first, so the sprite, material and shader are set after the base has
		/// already called ResetAndUpdateAnchors.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
			base.ApplyStateData(targetObject);

			UI2DSprite sprite = targetObject.GetComponent<UI2DSprite>();
			sprite.sprite2D = this.mSprite;
			sprite.material = this.mMat;
			sprite.shader = this.mShader;
		}
	}
}
