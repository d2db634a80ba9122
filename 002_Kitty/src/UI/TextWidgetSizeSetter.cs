/*
 * Keeps an NGUI widget sized to the glyphs of a TextMeshPro text on the same object, in edit mode
 * as well as at runtime. This happens on enable, and in LateUpdate whenever the text's properties
 * or string have changed. Each pass normalizes the alignment so the text, widget pivot and
 * container anchor agree, folds any container margins into the container size, rebuilds the text
 * mesh, and sets the widget's width and height to the bounding box of all characters. The three
 * components are cached in Awake, and RequireComponent ensures each one is present.
 */
namespace Kitty.UI {
    using UnityEngine;
    using TMPro;

    [ExecuteInEditMode]
    [RequireComponent(typeof(TextMeshPro))]
    [RequireComponent(typeof(TextContainer))]
    [RequireComponent(typeof(UIWidget))]
    public class TextWidgetSizeSetter : MonoBehaviour {
        TextMeshPro text;
        TextContainer textContainer;
        UIWidget widget;
        /// <summary>
        /// Running bounding-box corners; the first character resets them on each resize.
        /// </summary>
        Vector3 total_bl, total_tr;
        /// <summary>
        /// Starts empty, so the first LateUpdate that sees non-empty text triggers a resize.
        /// </summary>
        string previousText = string.Empty;

        void Awake() {
            text = gameObject.GetComponent<TextMeshPro>();
            textContainer = gameObject.GetComponent<TextContainer>();
            widget = gameObject.GetComponent<UIWidget>();
        }

        void OnEnable() {
            SetWidgetToTextSize();
        }

        /// <summary>
        /// Maps each handled alignment pair to one canonical alignment and sets the matching widget
        /// pivot and container anchor. For example, BaselineLeft becomes BottomLeft with a
        /// BottomLeft pivot and anchor. Justified variants share the pivot and anchor of their
        /// centered counterparts. Alignments not listed leave the text, pivot and anchor as they
        /// are.
        /// </summary>
        void CheckAlignment() {

            switch(text.alignment) {
                case TextAlignmentOptions.Left:
                case TextAlignmentOptions.MidlineLeft:
                    text.alignment = TextAlignmentOptions.MidlineLeft;
                    widget.pivot = UIWidget.Pivot.Left;
                    textContainer.anchorPosition = TextContainerAnchors.Left;
                    break;
                case TextAlignmentOptions.BottomLeft:
                case TextAlignmentOptions.BaselineLeft:
                    text.alignment = TextAlignmentOptions.BottomLeft;
                    widget.pivot = UIWidget.Pivot.BottomLeft;
                    textContainer.anchorPosition = TextContainerAnchors.BottomLeft;
                    break;
                case TextAlignmentOptions.TopLeft:
                case TextAlignmentOptions.CaplineLeft:
                    text.alignment = TextAlignmentOptions.TopLeft;
                    widget.pivot = UIWidget.Pivot.TopLeft;
                    textContainer.anchorPosition = TextContainerAnchors.TopLeft;
                    break;
                case TextAlignmentOptions.Right:
                case TextAlignmentOptions.MidlineRight:
                    text.alignment = TextAlignmentOptions.MidlineRight;
                    widget.pivot = UIWidget.Pivot.Right;
                    textContainer.anchorPosition = TextContainerAnchors.Right;
                    break;
                case TextAlignmentOptions.BottomRight:
                case TextAlignmentOptions.BaselineRight:
                    text.alignment = TextAlignmentOptions.BottomRight;
                    widget.pivot = UIWidget.Pivot.BottomRight;
                    textContainer.anchorPosition = TextContainerAnchors.BottomRight;
                    break;
                case TextAlignmentOptions.TopRight:
                case TextAlignmentOptions.CaplineRight:
                    text.alignment = TextAlignmentOptions.TopRight;
                    widget.pivot = UIWidget.Pivot.TopRight;
                    textContainer.anchorPosition = TextContainerAnchors.TopRight;
                    break;
                case TextAlignmentOptions.Center:
                case TextAlignmentOptions.Midline:
                    text.alignment = TextAlignmentOptions.Midline;
                    widget.pivot = UIWidget.Pivot.Center;
                    textContainer.anchorPosition = TextContainerAnchors.Middle;
                    break;
                case TextAlignmentOptions.Bottom:
                case TextAlignmentOptions.Baseline:
                    text.alignment = TextAlignmentOptions.Bottom;
                    widget.pivot = UIWidget.Pivot.Bottom;
                    textContainer.anchorPosition = TextContainerAnchors.Bottom;
                    break;
                case TextAlignmentOptions.Top:
                case TextAlignmentOptions.Capline:
                    text.alignment = TextAlignmentOptions.Top;
                    widget.pivot = UIWidget.Pivot.Top;
                    textContainer.anchorPosition = TextContainerAnchors.Top;
                    break;
                case TextAlignmentOptions.Justified:
                case TextAlignmentOptions.MidlineJustified:
                    text.alignment = TextAlignmentOptions.MidlineJustified;
                    widget.pivot = UIWidget.Pivot.Center;
                    textContainer.anchorPosition = TextContainerAnchors.Middle;
                    break;
                case TextAlignmentOptions.BottomJustified:
                case TextAlignmentOptions.BaselineJustified:
                    text.alignment = TextAlignmentOptions.BottomJustified;
                    widget.pivot = UIWidget.Pivot.Bottom;
                    textContainer.anchorPosition = TextContainerAnchors.Bottom;
                    break;
                case TextAlignmentOptions.TopJustified:
                case TextAlignmentOptions.CaplineJustified:
                    text.alignment = TextAlignmentOptions.TopJustified;
                    widget.pivot = UIWidget.Pivot.Top;
                    textContainer.anchorPosition = TextContainerAnchors.Top;
                    break;
            }

            // Margins are subtracted from the container size and then zeroed. Example: size
            // (200,100) with margins (10,4,6,2) gives h_margin 16 and v_margin 6, so the size
            // becomes (184,94). Because the margins end at zero, this runs once for each non-zero
            // margin setting.
            if(this.textContainer.margins != Vector4.zero) {
                float h_margin = this.textContainer.margins.x + this.textContainer.margins.z;
                float v_margin = this.textContainer.margins.w + this.textContainer.margins.y;
                this.textContainer.size = new Vector2(this.textContainer.size.x - h_margin, this.textContainer.size.y - v_margin);
                this.textContainer.margins = Vector4.zero;
            }
        }

        /// <summary>
        /// Resizes only when TextMeshPro reports changed properties or the string differs from the
        /// last one seen.
        /// </summary>
        public void LateUpdate() {
            bool markDirty = false;
            if(text.havePropertiesChanged) {
                markDirty = true;
            }
            if(text.text != previousText) {
                previousText = text.text;
                markDirty = true;
            }
            if(markDirty) {
                SetWidgetToTextSize();
            }
        }

        /// <summary>
        /// Public so other code can force a resize. It checks the alignment first, so the pivot the
        /// widget resizes around matches the text alignment.
        /// </summary>
        public void SetWidgetToTextSize() {
            CheckAlignment();
            // Rebuilds textInfo now so the character bounds read below reflect the current text
            // and settings.
            text.ForceMeshUpdate();

            // With no characters, the widget is set to zero size and the stored corners keep their
            // old values.
            if(text.textInfo.characterCount == 0) {
                widget.width = 0;
                widget.height = 0;
                return;
            }

            for(int index = 0; index < text.textInfo.characterCount; index++) {
                TMP_CharacterInfo charInfo = text.textInfo.characterInfo[index];
                Vector3 bottomLeft = charInfo.bottomLeft;
                Vector3 topRight = charInfo.topRight;

                // The first character seeds both corners, so bounds left over from an earlier call
                // are discarded.
                if(index == 0) {
                    total_bl = bottomLeft;
                    total_tr = topRight;
                    continue;
                }

                if(bottomLeft.x < total_bl.x) {
                    total_bl.x = bottomLeft.x;
                }
                if(bottomLeft.y < total_bl.y) {
                    total_bl.y = bottomLeft.y;
                }
                if(topRight.x > total_tr.x) {
                    total_tr.x = topRight.x;
                }
                if(topRight.y > total_tr.y) {
                    total_tr.y = topRight.y;
                }
            }

            // Example: characters spanning (0,-3)-(10,12) and (10,0)-(22.4,12) give corners (0,-3)
            // and (22.4,12), so the width is 22 and the height 15 after rounding. Abs keeps each
            // size non-negative whatever the corner order.
            widget.width = Mathf.RoundToInt(Mathf.Abs(total_bl.x - total_tr.x));
            widget.height = Mathf.RoundToInt(Mathf.Abs(total_bl.y - total_tr.y));
        }
    }

}
