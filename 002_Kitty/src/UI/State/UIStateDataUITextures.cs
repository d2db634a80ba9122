/*
 * Adds a UITexture's main texture to the basic-sprite state data. UIStateDataUIAsyncTexture reuses
 * that storage unchanged and differs only in the component type it reports.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;
	
	[Serializable]
	public class UIStateDataUIAsyncTexture : UIStateDataUITexture {
        public override Type ComponentType { get { return typeof(UIAsyncTexture); } }
	}

	[Serializable]
	public class UIStateDataUITexture : UIStateDataUIBasicSprite {
        [SerializeField] Texture mainTexture;

        public override Type ComponentType { get { return typeof(UITexture); } }

        public override void StoreStateData(GameObject targetObject) {
            base.StoreStateData(targetObject);

			UITexture texture = targetObject.GetComponent<UITexture>();
            this.mainTexture = texture.mainTexture;
		}

		/// <summary>
		/// The texture is assigned after the base has applied the widget and sprite settings and
		/// re-anchored.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
            base.ApplyStateData(targetObject);

			UITexture texture = targetObject.GetComponent<UITexture>();
            texture.mainTexture = this.mainTexture;
		}
	}
}
