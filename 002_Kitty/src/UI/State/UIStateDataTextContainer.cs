/*
 * Saves and restores a TextMeshPro TextContainer's pivot, anchor position, rect and margins as one
 * state's data. StoreStateData and ApplyStateData copy the same four values in opposite
 * directions.
 */
namespace Kitty.UI.State {
	
	using System;
	using Kitty.UI;
	using I2.Loc;
	using UnityEngine;
	using TMPro;

	[Serializable]
	public class UIStateDataTextContainer : UIStateData {
		[SerializeField] Vector2 pivot;
        [SerializeField] TextContainerAnchors anchorPosition;
        [SerializeField] Rect rect;
        [SerializeField] Vector4 margins;

		public override Type ComponentType { get { return typeof(TMPro.TextContainer); } }

        /// <summary>
        /// The target needs a TextContainer. Without one, GetComponent returns null and the first
        /// read throws.
        /// </summary>
        public override void StoreStateData(GameObject targetObject) {
			TMPro.TextContainer container = targetObject.GetComponent<TMPro.TextContainer>();
            this.pivot = container.pivot;
            this.anchorPosition = container.anchorPosition;
            this.rect = container.rect;
            this.margins = container.margins;
        }

		/// <summary>
		/// Vector2, Rect and Vector4 are structs, so the applied values are copies and later edits
		/// to the container leave this data unchanged.
		/// </summary>
		public override void ApplyStateData(GameObject targetObject) {
			TMPro.TextContainer container = targetObject.GetComponent<TMPro.TextContainer>();
            container.pivot = this.pivot;
            container.anchorPosition = this.anchorPosition;
            container.rect = this.rect;
            container.margins = this.margins;
        }
	}
}
