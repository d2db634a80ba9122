// Stand-in for TextMeshPro: the 3D text component, its text container, font asset and layout info.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft, Top, TopRight, TopJustified, Left, Center, Right, Justified, BottomLeft, Bottom, BottomRight, BottomJustified,
		BaselineLeft, Baseline, BaselineRight, BaselineJustified, MidlineLeft, Midline, MidlineRight, MidlineJustified,
		CaplineLeft, Capline, CaplineRight, CaplineJustified
	}

	public enum TextContainerAnchors { TopLeft, Top, TopRight, Left, Middle, Right, BottomLeft, Bottom, BottomRight }
	public enum FontStyles { Normal, Bold, Italic }
	public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate }
	public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect }

	public struct VertexGradient
	{
		public Color topLeft, topRight, bottomLeft, bottomRight;
	}

	public class TMP_FontAsset : ScriptableObject
	{
		public Material material;
	}

	public struct TMP_CharacterInfo
	{
		public Vector3 bottomLeft, topRight;
	}

	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
	}

	public class TextContainer : MonoBehaviour
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect = new Rect(0f, 0f, 20f, 5f);
		public TextContainerAnchors anchorPosition = TextContainerAnchors.Middle;
		public Vector4 margins;
		public Vector2 size { get { return new Vector2(rect.width, rect.height); } set { rect = new Rect(rect.x, rect.y, value.x, value.y); } }
	}

	public class TextMeshPro : MonoBehaviour
	{
		string m_text = "";
		float m_fontSize = 36f;
		TextAlignmentOptions m_alignment = TextAlignmentOptions.TopLeft;

		public bool havePropertiesChanged;
		public TMP_TextInfo textInfo = new TMP_TextInfo();

		public string text { get { return m_text; } set { if (m_text != value) { m_text = value; havePropertiesChanged = true; } } }
		public float fontSize { get { return m_fontSize; } set { if (m_fontSize != value) { m_fontSize = value; havePropertiesChanged = true; } } }
		public TextAlignmentOptions alignment { get { return m_alignment; } set { if (m_alignment != value) { m_alignment = value; havePropertiesChanged = true; } } }

		public Color color = Color.white;
		public Material fontSharedMaterial;
		public TMP_FontAsset font;
		public FontStyles fontStyle;
		public bool enableVertexGradient, overrideColorTags;
		public VertexGradient colorGradient;
		public bool enableAutoSizing;
		public float fontSizeMin = 18f, fontSizeMax = 72f;
		public float characterWidthAdjustment, characterSpacing, paragraphSpacing;
		public bool enableWordWrapping = true;
		public TextOverflowModes OverflowMode;
		public TextureMappingOptions horizontalMapping, verticalMapping;
		public bool enableKerning = true, extraPadding;
		public int sortingLayerID, sortingOrder;
		public bool isOrthographic = true, richText = true, parseCtrlCharacters = true, useMaxVisibleDescender = true;
		public bool enableCurve;
		public float curveHeight, curveAmount, curveOffset;

		// Fixed-advance layout: each visible character is a quad fontSize*0.5 wide and fontSize tall,
		// laid left to right from the origin, one line per '\n' going down. Whitespace advances but is
		// not counted; characterCount and characterInfo hold the visible characters only.
		public void ForceMeshUpdate()
		{
			List<TMP_CharacterInfo> chars = new List<TMP_CharacterInfo>();
			float advance = m_fontSize * 0.5f, x = 0f, top = 0f;
			foreach (char c in m_text ?? "")
			{
				if (c == '\n') { x = 0f; top -= m_fontSize; continue; }
				if (!char.IsWhiteSpace(c))
				{
					chars.Add(new TMP_CharacterInfo { bottomLeft = new Vector3(x, top - m_fontSize, 0f), topRight = new Vector3(x + advance, top, 0f) });
				}
				x += advance;
			}
			// Real TextMeshPro keeps spaces in characterInfo and marks them invisible, but indices
			// here skip whitespace. Alignment, wrapping, auto-sizing and rich-text tags do not
			// change this layout, unlike in TextMeshPro.
			textInfo.characterCount = chars.Count;
			textInfo.characterInfo = chars.ToArray();
			havePropertiesChanged = false;
		}
	}
}
