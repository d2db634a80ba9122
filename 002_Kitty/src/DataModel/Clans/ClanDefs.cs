/*
 * Reads the clan section of the config into three small defs: each rank's language key and colour,
 * each join permission's button text, and the costs and limits for creating and joining a clan.
 * Each constructor takes one config object and reads its fields with Data.Get.
 */
using Core;
using gs.data;
using UnityEngine;

namespace Kitty.DataModel.Clans
{
	/// <summary>
	/// One clan rank from config "clans.roles.&lt;Rank&gt;": a language key and a hex colour.
	/// </summary>
	public class ClanRoleDef
	{
		public ClanRoleDef(object config)
		{
			DisplayId = Data.Get<string>(config, "displayid");
			ColorHex = Data.Get<string>(config, "color");
			// The colour is parsed once here with HexToColor, which drops a leading '#' and reads
			// alpha only from eight digits. For example, "FF8000" gives (1, 0.502, 0, 1).
			Color = ColorUtils.HexToColor(ColorHex);
		}

		public string ColorHex { get; private set; }

		public string DisplayId { get; private set; }
		public Color Color { get; private set; }
	}

	/// <summary>
	/// One join permission from config "clans.permissions.&lt;JoinPermission&gt;".
	/// </summary>
	public class ClanPermissionDef
	{
		public ClanPermissionDef(object config)
		{
			JoinButtonText = Data.Get<string>(config, "joinbuttontext");
		}

		public string JoinButtonText { get; private set; }
	}

	/// <summary>
	/// Config "clans.settings".
	/// </summary>
	public class ClanSettings
	{
		public ClanSettings(object config)
		{
			CostToCreate = Data.Get<int>(config, "costtocreate");
			CurrencyToCreate = Data.Get<string>(config, "currencytocreate");
			MaxMemberCount = Data.Get<int>(config, "maxmembercount");
			JoinRequestCharacterLimit = Data.Get<int>(config, "joinrequestcharacterlimit");
		}

		public int CostToCreate { get; private set; }
		public string CurrencyToCreate { get; private set; }
		public int MaxMemberCount { get; private set; }
		public int JoinRequestCharacterLimit { get; private set; }
	}
}
