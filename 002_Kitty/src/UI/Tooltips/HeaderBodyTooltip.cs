using System.Collections.Generic;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.UI.Tooltips
{
	/// <summary>
	/// A header and a body, each the text of a term (or the text itself): "header_loc_id" and "body_loc_id", with
	/// their optional "header_loc_replacements" and "body_loc_replacements".
	/// </summary>
	public class HeaderBodyTooltip : BaseTooltip
	{
		[SerializeField] private UILabel headerLabel;
		[SerializeField] private UILabel bodyLabel;

		protected override bool ValidateAndCacheData()
		{
			if (!base.ValidateAndCacheData())
			{
				return false;
			}
			headerLabel.text = LocalizationUtils.Get(data.Get<string>("header_loc_id"), data.Get<Dictionary<string, string>>("header_loc_replacements"));
			bodyLabel.text = LocalizationUtils.Get(data.Get<string>("body_loc_id"), data.Get<Dictionary<string, string>>("body_loc_replacements"));
			return true;
		}
	}
}
