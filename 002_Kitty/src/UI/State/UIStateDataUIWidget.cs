/*
 * Saves and restores an NGUI widget's alpha, pivot, size, depth, color and four edge anchors, each
 * as a target plus relative and absolute offsets; the label and sprite state data build on it.
 * ApplyStateData restores the anchor targets and pivot first. Then, per axis, it either sets the
 * stored size directly or restores the anchor offsets and recomputes, falling back to the stored
 * size when only one edge is anchored. Alpha, depth and color come last.
 */
namespace Kitty.UI.State {

    using System;
    using Kitty.UI;
    using UnityEngine;

    [Serializable]
    public class UIStateDataUIWidget : UIStateData {
        [SerializeField] float alpha;
        [SerializeField] UIWidget.Pivot pivot;
        [SerializeField] int width;
        [SerializeField] int height;
        [SerializeField] int depth;
        [SerializeField] Color color;
        /// <summary>
        /// Anchor targets are stored as references. If a target is destroyed it compares equal to
        /// null, and that edge then counts as unanchored on apply.
        /// </summary>
        [SerializeField] Transform leftAnchor;
        [SerializeField] float leftRelative;
        [SerializeField] int leftAbsolute;
        [SerializeField] Transform rightAnchor;
        [SerializeField] float rightRelative;
        [SerializeField] int rightAbsolute;
        [SerializeField] Transform bottomAnchor;
        [SerializeField] float bottomRelative;
        [SerializeField] int bottomAbsolute;
        [SerializeField] Transform topAnchor;
        [SerializeField] float topRelative;
        [SerializeField] int topAbsolute;

        public override Type ComponentType { get { return typeof(UIWidget); } }

        /// <summary>
        /// Offsets are stored even for edges with no target, but ApplyStateData uses them only on
        /// an axis with at least one target.
        /// </summary>
        public override void StoreStateData(GameObject targetObject) {
            UIWidget widget = targetObject.GetComponent<UIWidget>();

            this.alpha = widget.alpha;
            this.pivot = widget.pivot;
            this.width = widget.width;
            this.height = widget.height;
            this.depth = widget.depth;
            this.color = widget.color;
            this.leftAnchor = widget.leftAnchor.target;
            this.rightAnchor = widget.rightAnchor.target;
            this.bottomAnchor = widget.bottomAnchor.target;
            this.topAnchor = widget.topAnchor.target;
            this.leftRelative = widget.leftAnchor.relative;
            this.leftAbsolute = widget.leftAnchor.absolute;
            this.rightRelative = widget.rightAnchor.relative;
            this.rightAbsolute = widget.rightAnchor.absolute;
            this.bottomRelative = widget.bottomAnchor.relative;
            this.bottomAbsolute = widget.bottomAnchor.absolute;
            this.topRelative = widget.topAnchor.relative;
            this.topAbsolute = widget.topAnchor.absolute;
        }

        public override void ApplyStateData(GameObject targetObject) {
            UIWidget widget = targetObject.GetComponent<UIWidget>();

            // Targets go in first because the checks below use them to decide how each axis is
            // sized.
            widget.leftAnchor.target = this.leftAnchor;
            widget.rightAnchor.target = this.rightAnchor;
            widget.bottomAnchor.target = this.bottomAnchor;
            widget.topAnchor.target = this.topAnchor;
            widget.pivot = this.pivot;

            // An axis counts as disabled only when both of its edges have no target.
            bool xAnchorsDisabled = widget.leftAnchor.target == null && widget.rightAnchor.target == null;
            bool yAnchorsDisabled = widget.bottomAnchor.target == null && widget.topAnchor.target == null;

            // Example: if left is anchored and right is not, the x offsets are applied and anchors
            // updated, then the stored width is also set, since one edge alone cannot fix the
            // width. With both edges anchored, the width comes from the anchors.
            if(xAnchorsDisabled) {
                widget.width = this.width;
            } else {
                ApplyXAnchors(widget);
                // Recomputes the widget rect from the restored offsets before the one-edge
                // fallback check.
                widget.UpdateAnchors();

                if(widget.leftAnchor.target == null || widget.rightAnchor.target == null) {
                    widget.width = this.width;
                }
            }

            if(yAnchorsDisabled) {
                widget.height = this.height;
            } else {
                ApplyYAnchors(widget);
                widget.UpdateAnchors();

                if(widget.bottomAnchor.target == null || widget.topAnchor.target == null) {
                    widget.height = this.height;
                }
            }

            // Alpha, depth and color do not depend on anchoring and are set after the geometry.
            widget.alpha = this.alpha;
            widget.depth = this.depth;
            widget.color = this.color;
        }

        /// <summary>
        /// Copies only the left and right offsets; the targets were already set in ApplyStateData.
        /// </summary>
        void ApplyXAnchors(UIWidget widget) {
            widget.leftAnchor.relative = this.leftRelative;
            widget.leftAnchor.absolute = this.leftAbsolute;

            widget.rightAnchor.relative = this.rightRelative;
            widget.rightAnchor.absolute = this.rightAbsolute;
        }

        void ApplyYAnchors(UIWidget widget) {
            widget.bottomAnchor.relative = this.bottomRelative;
            widget.bottomAnchor.absolute = this.bottomAbsolute;

            widget.topAnchor.relative = this.topRelative;
            widget.topAnchor.absolute = this.topAbsolute;
        }
    }
}
