/*
 * Saves and restores a UILayout's enabled flag, arrangement, layout mode, border and padding as
 * one state's data, so a state can switch the layout off or rearrange it.
 */
namespace Kitty.UI.State {

	using System;
	using Kitty.UI;
	using UnityEngine;

	[Serializable]
	public class UIStateDataUILayout : UIStateData {
		[SerializeField] bool enabled;
		[SerializeField] UILayout.Arrangement arrangement;
		/// <summary>
		/// Held as a UIWidget.Pivot value to match the type of UILayout.layoutMode.
		/// </summary>
		[SerializeField] UIWidget.Pivot layoutMode;
		[SerializeField] Vector2 border;
		[SerializeField] float padding;

		public override Type ComponentType { get { return typeof(UILayout); } }

		/// <summary>
		/// Needs a UILayout on the object; without one, GetComponent returns null and the first
		/// read throws.
		/// </summary>
		public override void StoreStateData(GameObject targetObject) {
			UILayout layout = targetObject.GetComponent<UILayout>();

            this.enabled = layout.enabled;
            this.arrangement = layout.arrangement;
            this.layoutMode = layout.layoutMode;
            this.border = layout.border;
            this.padding = layout.padding;
		}

		public override void ApplyStateData(GameObject targetObject) {
			UILayout layout = targetObject.GetComponent<UILayout>();

            layout.enabled = this.enabled;
            layout.arrangement = this.arrangement;
            layout.layoutMode = this.layoutMode;
            layout.border = this.border;
            layout.padding = this.padding;
		}
	}
}
