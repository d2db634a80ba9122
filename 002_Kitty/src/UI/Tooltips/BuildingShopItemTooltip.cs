using System;
using Core;
using UnityEngine;

namespace Kitty.UI.Tooltips
{
	/// <summary>
	/// A shop building's header and body, and its construction time ("constructionTime", seconds).
	/// </summary>
	public class BuildingShopItemTooltip : HeaderBodyTooltip
	{
		[SerializeField] private UILabel constructionTimeLabel;

		protected override bool ValidateAndCacheData()
		{
			if (!base.ValidateAndCacheData())
			{
				return false;
			}
			constructionTimeLabel.text = RichTextUtils.TimerString(TimeSpan.FromSeconds(data.Get<int>("constructionTime")));
			return true;
		}
	}
}
