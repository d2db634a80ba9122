/*
 * Builds FTUEHandWidget instances from the asset manager, plus two UI helpers. The two richer
 * CreateFTUEHandWidget overloads both start from the basic one, which instantiates the prefab,
 * parents it, zeroes its local position and sets depth and alpha. One overload then adds an icon,
 * and the other inserts a child widget. CreateUI2DSprite wraps a texture in a new sprite object,
 * and GetRelativeUIPoint maps a point into another transform's local UI space.
 */
using UnityEngine;
using Core.AssetManager;
using Kitty.GameStates.World;

namespace Kitty.Utils
{
	public static class FTUEUtils
	{
		public static FTUEHandWidget CreateFTUEHandWidget(Transform parentTransform, int baseDepth, float alpha)
		{
			FTUEHandWidget ftueHandWidget = AssetManager.Instance.Instantiate<GameObject>("FTUEHandWidget").GetComponent<FTUEHandWidget>();
			// Passing false keeps the prefab's local values rather than its world pose, so zeroing
			// localPosition puts the widget at the parent's origin.
			ftueHandWidget.transform.SetParent(parentTransform, false);
			ftueHandWidget.transform.localPosition = Vector3.zero;

			ftueHandWidget.BaseDepth = baseDepth;
			ftueHandWidget.Alpha = alpha;

			return ftueHandWidget;
		}

		public static FTUEHandWidget CreateFTUEHandWidget(Transform parentTransform, int baseDepth, string iconAssetId, float alpha, int iconWidth = -1, int iconHeight = -1)
		{
			FTUEHandWidget ftueHandWidget_Widget = CreateFTUEHandWidget(parentTransform, baseDepth, alpha);

			if(!string.IsNullOrEmpty(iconAssetId))
			{
				ftueHandWidget_Widget.SetIcon(iconAssetId);
			}

			// Negative sizes, including the -1 default, leave the icon container's size as the
			// prefab set it, while zero or above overrides it.
			if(iconWidth >= 0)
			{
				ftueHandWidget_Widget.IconContainer.width = iconWidth;
			}

			if(iconHeight >= 0)
			{
				ftueHandWidget_Widget.IconContainer.height = iconHeight;
			}

			return ftueHandWidget_Widget;
		}

		public static FTUEHandWidget CreateFTUEHandWidget(Transform parentTransform, int baseDepth, UIWidget childUIWidget, float alpha, int widgetWidth = -1, int widgetHeight = -1)
		{
			FTUEHandWidget ftueHandWidget_UIWidget = CreateFTUEHandWidget(parentTransform, baseDepth, alpha);

			if(childUIWidget != null)
			{
				ftueHandWidget_UIWidget.InsertChildWidget(childUIWidget, widgetWidth, widgetHeight);
			}

			return ftueHandWidget_UIWidget;
		}
	
		public static UI2DSprite CreateUI2DSprite(Texture texture)
		{
			UI2DSprite uiSprite = new GameObject(texture.name).AddComponent<UI2DSprite>();
			// The pivot is the centre (0.5, 0.5), and the sprite covers the whole texture.
			uiSprite.sprite2D = Sprite.Create(texture as Texture2D, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f);
			uiSprite.width = texture.width;
			uiSprite.height = texture.height;

			return uiSprite;
		}

		public static Vector3 GetRelativeUIPoint(Transform relativeToTransform, Vector3 point, bool pointInWorldSpace)
		{
			// A world-space point is read through the active scene camera and a UI point through
			// the UI camera, and the result is expressed through the UI camera relative to
			// relativeToTransform. Z is then zeroed so the point lies flat in the UI plane.
			Vector3 ret = NGUIMath.WorldToLocalPoint(point, pointInWorldSpace ? Managers.CameraManager.ActiveCamera.Camera : KittyUICamera.ActiveInstance, KittyUICamera.ActiveInstance, relativeToTransform);
			ret.z = 0;
			return ret;
		}
	}
}
