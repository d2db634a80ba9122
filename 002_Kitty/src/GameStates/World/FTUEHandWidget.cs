using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The tutorial's pointing hand, with a container for an icon or another widget.
	/// </summary>
	public class FTUEHandWidget : MonoBehaviour
	{
		[SerializeField] private UIWidget handWidget;
		[SerializeField] private UIWidget iconContainer;
		[SerializeField] private UIAsyncTexture icon;

		/// <summary>
		/// The hand's depth; the icon container draws just above it.
		/// </summary>
		public int BaseDepth
		{
			set
			{
				handWidget.depth = value;
				iconContainer.depth = value + 1;
			}
		}

		public float Alpha
		{
			set
			{
				handWidget.alpha = value;
				iconContainer.alpha = value;
			}
		}

		public UIWidget IconContainer
		{
			get { return iconContainer; }
		}

		public void SetIcon(string iconAssetId)
		{
			icon.TextureAssetId = iconAssetId;
		}

		/// <summary>
		/// Puts the widget at the icon container's centre; a width or height below 0 keeps its own.
		/// </summary>
		public void InsertChildWidget(UIWidget child, int width, int height)
		{
			child.transform.SetParent(iconContainer.transform, false);
			child.transform.localPosition = Vector3.zero;
			if (width >= 0)
			{
				child.width = width;
			}
			if (height >= 0)
			{
				child.height = height;
			}
		}
	}
}
