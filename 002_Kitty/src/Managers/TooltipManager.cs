using System.Collections.Generic;
using Core;
using Core.AssetManager;
using Kitty.UI.Tooltips;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Shows one tooltip at a time beside a target, while the world runs: the view of TooltipTypeToAssetIdMap[type],
	/// in the current state's container, filled from the data; HideTooltip (the press's release) takes it away.
	/// </summary>
	public static class TooltipManager
	{
		public enum TooltipType
		{
			HEADER_BODY,
			BODY,
			BUILDING_SHOP_ITEM,
			CLAN_COMP_TASK_PREVIEW
		}

		public enum TooltipShowSide
		{
			TOP,
			BOTTOM,
			LEFT,
			RIGHT
		}

		public static readonly Dictionary<TooltipType, string> TooltipTypeToAssetIdMap = new Dictionary<TooltipType, string>
		{
			{ TooltipType.HEADER_BODY, "HeaderBodyTooltip" },
			{ TooltipType.BODY, "BodyTooltip" },
			{ TooltipType.BUILDING_SHOP_ITEM, "BuildingShopItemTooltip" },
			{ TooltipType.CLAN_COMP_TASK_PREVIEW, Kitty.Social.TaskPreviewTooltip.ASSET_ID }
		};

		private static bool running;
		private static BaseTooltip current;

		public static void Init()
		{
			running = true;
		}

		public static void Dispose()
		{
			HideTooltip();
			running = false;
		}

		public static void ShowTooltip(TooltipType type, TooltipShowSide side, Transform target, PropertyContainer data)
		{
			if (!running)
			{
				return;
			}
			HideTooltip();
			BaseTooltip view = AssetManager.Instance.Instantiate<BaseTooltip>(TooltipTypeToAssetIdMap[type]);
			view.transform.SetParent(KittyGameStateController.Instance.CurrentState.container.transform, false);
			if (!view.Show(data))
			{
				Object.Destroy(view.gameObject);
				return;
			}
			view.transform.position = Beside(target, side, view.transform);
			current = view;
		}

		public static void HideTooltip()
		{
			if (current != null)
			{
				Object.Destroy(current.gameObject);
			}
			current = null;
		}

		// The position that puts the tooltip's widgets edge to edge with the target's widgets on that side.
		private static Vector3 Beside(Transform target, TooltipShowSide side, Transform tooltip)
		{
			Bounds targetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(target);
			Bounds tooltipBounds = NGUIMath.CalculateAbsoluteWidgetBounds(tooltip);
			Vector3 centre = side == TooltipShowSide.TOP ? new Vector3(targetBounds.center.x, targetBounds.max.y + tooltipBounds.extents.y, targetBounds.center.z)
				: side == TooltipShowSide.BOTTOM ? new Vector3(targetBounds.center.x, targetBounds.min.y - tooltipBounds.extents.y, targetBounds.center.z)
				: side == TooltipShowSide.LEFT ? new Vector3(targetBounds.min.x - tooltipBounds.extents.x, targetBounds.center.y, targetBounds.center.z)
				: new Vector3(targetBounds.max.x + tooltipBounds.extents.x, targetBounds.center.y, targetBounds.center.z);
			return centre + tooltip.position - tooltipBounds.center;
		}
	}
}
