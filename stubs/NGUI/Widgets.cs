// Stand-in for NGUI: rects, widgets, sprites, labels and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	// Anchored layout is not simulated: sizes stay as set.
	public void UpdateAnchors() { }
	public void ResetAndUpdateAnchors() { }

	// Maps a point of this object's local space to world space.
	protected Vector3 ToWorld(float x, float y)
	{
		return transform.TransformPoint(new Vector3(x, y, 0f));
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
	/// <summary>
	/// Only this widget's own alpha counts here, while NGUI's isVisible also takes panel clipping
	/// and the alpha inherited from parent panels into account.
	/// </summary>
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && alpha > 0.001f; } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	// Corners bottom-left, top-left, top-right, bottom-right, placed around the pivot.
	public Vector3[] worldCorners
	{
		get
		{
			float px = pivot == Pivot.TopLeft || pivot == Pivot.Left || pivot == Pivot.BottomLeft ? 0f
				: pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight ? 1f : 0.5f;
			float py = pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight ? 0f
				: pivot == Pivot.TopLeft || pivot == Pivot.Top || pivot == Pivot.TopRight ? 1f : 0.5f;
			float x0 = -px * width, y0 = -py * height, x1 = x0 + width, y1 = y0 + height;
			return new Vector3[] { ToWorld(x0, y0), ToWorld(x0, y1), ToWorld(x1, y1), ToWorld(x1, y0) };
		}
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }

	public Type type;
	public Flip flip;
	public FillDirection fillDirection = FillDirection.Radial360;
	public float fillAmount = 1f;
	public bool invert;
	public AdvancedType leftType = AdvancedType.Sliced, rightType = AdvancedType.Sliced, topType = AdvancedType.Sliced,
		bottomType = AdvancedType.Sliced, centerType = AdvancedType.Sliced;
	public bool applyGradient;
	public Color gradientTop = Color.white, gradientBottom = Color.white;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public Material material;
	public Shader shader;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	public string text = "";
	public int fontSize = 16;
	public Overflow overflowMethod;
	public NGUIText.Alignment alignment;
	public bool applyGradient;
	public Color gradientTop = Color.white, gradientBottom = Color.white;
}

public class UIPanel : UIRect
{
	public int depth;
	public float alpha = 1f;

	// No clipping: the panel covers the screen, centred on its transform (NGUI order: BL, TL, TR, BR).
	public Vector3[] worldCorners
	{
		get
		{
			float hw = Screen.width * 0.5f, hh = Screen.height * 0.5f;
			return new Vector3[] { ToWorld(-hw, -hh), ToWorld(-hw, hh), ToWorld(hw, hh), ToWorld(hw, -hh) };
		}
	}
}
