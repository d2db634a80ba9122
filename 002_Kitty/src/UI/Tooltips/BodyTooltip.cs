/*
 * Tooltip that, once the base class has accepted and cached its data, fills its single label with
 * the localized text for the data's loc_id.
 */
using Kitty.Utils;
using UnityEngine;

namespace Kitty.UI.Tooltips
{
	/// <summary>
	/// One text: the term "loc_id".
	/// </summary>
	public class BodyTooltip : BaseTooltip
	{
		[SerializeField] private UILabel bodyLabel;

		protected override bool ValidateAndCacheData()
		{
			if (!base.ValidateAndCacheData())
			{
				return false;
			}
			bodyLabel.text = LocalizationUtils.Get(data.Get<string>("loc_id"));
			return true;
		}
	}
}
