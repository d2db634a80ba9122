/*
 * Loads one good's display name id, description id and required building group from the goods
 * config.
 */
using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>A good of the config map "goods" (id → {displaynameid, descriptionid, requiredbuildinggroup}).</summary>
	public class GoodsDef
	{
		public GoodsDef(string id)
		{
			Id = id;
			// The entry is read with Data.Get at GOODS_KEY + "." + id. Its three fields use Opt
			// and are null when absent.
			IDictionary<string, object> entry = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, GoodsManager.GOODS_KEY + "." + id);
			DisplayNameId = Data.Opt<string>(entry, "displaynameid", null);
			DescriptionId = Data.Opt<string>(entry, "descriptionid", null);
			RequiredBuildingGroup = Data.Opt<string>(entry, "requiredbuildinggroup", null);
		}

		public string Id { get; private set; }
		public string DisplayNameId { get; private set; }
		public string DescriptionId { get; private set; }
		public string RequiredBuildingGroup { get; private set; }
	}
}
