using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// Shows one tooltip at a time beside a target. The tooltip views come with the later UI work; until
	/// then ShowTooltip only keeps the request while the manager runs.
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

		/// <summary>The data of the tooltip shown last, or null.</summary>
		public static PropertyContainer CurrentTooltipData { get; private set; }

		public static void Init()
		{
			running = true;
		}

		public static void Dispose()
		{
			running = false;
			CurrentTooltipData = null;
		}

		public static void ShowTooltip(TooltipType type, TooltipShowSide side, Transform target, PropertyContainer data)
		{
			if (running)
			{
				CurrentTooltipData = data;
			}
		}
	}
}
