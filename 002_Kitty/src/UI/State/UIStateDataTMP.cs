/*
 * Captures the look of a TextMeshPro label into serialized fields and writes it back, as one
 * state's data in the UI state system. StoreStateData copies the text, font, material, colors,
 * gradient, sizing, spacing, alignment, wrapping, texture mapping, sorting and curve settings from
 * the component. ApplyStateData assigns the same set back in the same pairing. After applying, at
 * runtime only, an attached I2 Localize component is asked to localize the label again.
 */
namespace Kitty.UI.State {

    using System;
    using Kitty.UI;
    using UnityEngine;
    using I2.Loc;
    using TMPro;

    [Serializable]
    public class UIStateDataTMP : UIStateData {
        /// <summary>
        /// This is the raw text as it stood when the state was stored. At runtime a localized term
        /// may replace it after applying.
        /// </summary>
        [SerializeField] string text;
        [SerializeField] Material fontSharedMaterial;
        [SerializeField] TMPro.TMP_FontAsset font;
        [SerializeField] TMPro.FontStyles fontStyle;
        [SerializeField] Color color;
        [SerializeField] bool useGradient;
        /// <summary>
        /// Mirrors overrideColorTags, which lets the label color take priority over color tags in
        /// the text.
        /// </summary>
        [SerializeField] bool overrideTags;
        [SerializeField] TMPro.VertexGradient colorGradient;
        [SerializeField] float fontSize;
        [SerializeField] bool autoSize;
        [SerializeField] float fontSizeMin;
        [SerializeField] float fontSizeMax;
        [SerializeField] float charWidthAdj;
        [SerializeField] float characterSpacing;
        [SerializeField] float lineSpacing;
        [SerializeField] float paragraphSpacing;
        [SerializeField] TextAlignmentOptions alignment;
        [SerializeField] bool enableWordWrapping;
        [SerializeField] TextOverflowModes overfowMode;
        [SerializeField] TextureMappingOptions horizontalMapping;
        [SerializeField] TextureMappingOptions verticalMapping;
        [SerializeField] bool enableKerning;
        [SerializeField] bool extraPadding;
        [SerializeField] int sortingLayerID;
        [SerializeField] int sortingOrder;
        [SerializeField] bool isOrthographic;
        [SerializeField] bool richText;
        [SerializeField] bool parseCtrlCharacters;
        [SerializeField] bool useMaxVisibleDescender;
        [SerializeField] bool enableCurve;
        [SerializeField] float curveHeight;
        [SerializeField] float curveAmount;
        [SerializeField] float curveOffset;

        /// <summary>
        /// Names TextMeshPro as the component whose settings this data covers.
        /// </summary>
        public override Type ComponentType { get { return typeof(TMPro.TextMeshPro); } }

        /// <summary>
        /// Reads from the TextMeshPro on targetObject, so the object must have one. Otherwise
        /// GetComponent returns null and the first property read throws. The values overwrite any
        /// earlier capture held by this instance.
        /// </summary>
        public override void StoreStateData(GameObject targetObject) {
            TMPro.TextMeshPro label = targetObject.GetComponent<TMPro.TextMeshPro>();
            this.text = label.text;
            this.fontSharedMaterial = label.fontSharedMaterial;
            this.font = label.font;
            this.fontStyle = label.fontStyle;
            this.color = label.color;
            this.useGradient = label.enableVertexGradient;
            this.overrideTags = label.overrideColorTags;
            // VertexGradient is a struct, so its corner colors are copied into the field and later
            // edits to the label do not change them.
            this.colorGradient = label.colorGradient;
            this.fontSize = label.fontSize;
            this.autoSize = label.enableAutoSizing;
            this.fontSizeMin = label.fontSizeMin;
            this.fontSizeMax = label.fontSizeMax;
            this.charWidthAdj = label.characterWidthAdjustment;
            this.characterSpacing = label.characterSpacing;
            this.paragraphSpacing = label.paragraphSpacing;
            this.alignment = label.alignment;
            this.enableWordWrapping = label.enableWordWrapping;
            this.overfowMode = label.OverflowMode;
            this.horizontalMapping = label.horizontalMapping;
            this.verticalMapping = label.verticalMapping;
            this.enableKerning = label.enableKerning;
            this.extraPadding = label.extraPadding;
            this.sortingLayerID = label.sortingLayerID;
            this.sortingOrder = label.sortingOrder;
            this.isOrthographic = label.isOrthographic;
            this.richText = label.richText;
            this.parseCtrlCharacters = label.parseCtrlCharacters;
            this.useMaxVisibleDescender = label.useMaxVisibleDescender;
            this.enableCurve = label.enableCurve;
            this.curveHeight = label.curveHeight;
            this.curveAmount = label.curveAmount;
            this.curveOffset = label.curveOffset;
        }

        /// <summary>
        /// Writes every captured value back onto the TextMeshPro on targetObject, which again must
        /// be present.
        /// </summary>
        public override void ApplyStateData(GameObject targetObject) {
            TMPro.TextMeshPro label = targetObject.GetComponent<TMPro.TextMeshPro>();

            // Text is assigned first among many properties. The localization step at the end runs
            // after all of these assignments, so whatever it writes is not overwritten by them.
            label.text = this.text;
            label.fontSharedMaterial = this.fontSharedMaterial;
            label.font = this.font;
            label.fontStyle = this.fontStyle;
            label.color = this.color;
            label.enableVertexGradient = this.useGradient;
            label.overrideColorTags = this.overrideTags;
            label.colorGradient = this.colorGradient;
            label.fontSize = this.fontSize;
            label.enableAutoSizing = this.autoSize;
            label.fontSizeMin = this.fontSizeMin;
            label.fontSizeMax = this.fontSizeMax;
            label.characterWidthAdjustment = this.charWidthAdj;
            label.characterSpacing = this.characterSpacing;
            label.paragraphSpacing = this.paragraphSpacing;
            label.alignment = this.alignment;
            label.enableWordWrapping = this.enableWordWrapping;
            label.OverflowMode = this.overfowMode;
            label.horizontalMapping = this.horizontalMapping;
            label.verticalMapping = this.verticalMapping;
            label.enableKerning = this.enableKerning;
            label.extraPadding = this.extraPadding;
            label.sortingLayerID = this.sortingLayerID;
            label.sortingOrder = this.sortingOrder;
            label.isOrthographic = this.isOrthographic;
            label.richText = this.richText;
            label.parseCtrlCharacters = this.parseCtrlCharacters;
            label.useMaxVisibleDescender = this.useMaxVisibleDescender;
            label.enableCurve = this.enableCurve;
            label.curveHeight = this.curveHeight;
            label.curveAmount = this.curveAmount;
            label.curveOffset = this.curveOffset;

            // Runs only at runtime. In edit mode the stored text stays exactly as it was captured.
            if(Application.isPlaying) {
                Localize localize = targetObject.GetComponent<Localize>();
                if(localize != null) {
                    string primaryTerm, secondaryTerm;
                    // GetFinalTerms yields the terms the Localize component resolves to. An empty
                    // primary term means there is nothing to localize, so the stored text is left
                    // in place.
                    localize.GetFinalTerms(out primaryTerm, out secondaryTerm);

                    if(!string.IsNullOrEmpty(primaryTerm)) {
                        // Passing true forces localization to run again even if it already ran, so
                        // the term's translation is put back over the text assigned above.
                        localize.OnLocalize(true);
                    }
                }
            }
        }
    }
}
