/*
 * Adds an NGUI UISprite's atlas, sprite name and sprite type to the basic-sprite state data, which
 * itself covers the widget settings.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;

	[Serializable]
	public class UIStateDataUISprite : UIStateDataUIBasicSprite {
        [SerializeField] UIAtlas atlas;
        [SerializeField] string spriteName;
        [SerializeField] UIBasicSprite.Type type;

		public override Type ComponentType { get { return typeof(UISprite); } }

		public override void StoreStateData(GameObject targetObject) {
            base.StoreStateData(targetObject);

			UISprite sprite = targetObject.GetComponent<UISprite>();

            this.atlas = sprite.atlas;
            this.spriteName = sprite.spriteName;
            this.type = sprite.type;
		}

		/// <summary>
		/// The atlas is set before the sprite name, so the name refers to the restored atlas.
		/// Anchors are then reset again, after the base apply already did so, to take in the new
		/// sprite.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
            base.ApplyStateData(targetObject);

			UISprite sprite = targetObject.GetComponent<UISprite>();

            sprite.atlas = this.atlas;
            sprite.spriteName = this.spriteName;
            sprite.type = this.type;
            sprite.ResetAndUpdateAnchors();
		}
	}
}
