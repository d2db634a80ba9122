using System.Collections.Generic;
using gs.data;

namespace Kitty.DataModel
{
	/// <summary>
	/// One terrain choice of a drawer category (config "terrain.categories[].items[]"). Give one of
	/// the two costs.
	/// </summary>
	public class TerrainItemDef
	{
		public TerrainItemDef(IDictionary<string, object> config)
		{
			Id = Data.Get<string>(config, "id");
			DisplayNameId = Data.Opt<string>(config, "displaynameid");
			DisplayIndex = Data.Opt(config, "displayindex", 0);
			AccountLevelRequired = Data.Opt(config, "accountlevelrequired", 0);
			GemCost = Data.Opt(config, "gemcost", 0);
			CoinCost = Data.Opt(config, "coincost", 0);
		}

		public string Id { get; private set; }
		public string DisplayNameId { get; private set; }
		public int DisplayIndex { get; private set; }
		public int AccountLevelRequired { get; private set; }
		public int GemCost { get; private set; }
		public int CoinCost { get; private set; }
	}

	/// <summary>
	/// One drawer tab (config "terrain.categories[]"), with its items.
	/// </summary>
	public class TerrainCategoryDef
	{
		public TerrainCategoryDef(IDictionary<string, object> config)
		{
			Id = Data.Get<string>(config, "id");
			DisplayNameId = Data.Opt<string>(config, "displaynameid");
			Items = new List<TerrainItemDef>();
			foreach (object item in Data.Opt<IList<object>>(config, "items", new List<object>()))
			{
				Items.Add(new TerrainItemDef((IDictionary<string, object>)item));
			}
		}

		public string Id { get; private set; }
		public string DisplayNameId { get; private set; }
		public List<TerrainItemDef> Items { get; private set; }
	}

	/// <summary>
	/// A cell look (config "celltypeprefabs[]"): Id is the value written to a cell; AssetId is the
	/// terrain set its tiles draw with; Category and ShopId name the terrain item that paints it.
	/// </summary>
	public class CellTypePrefabDef
	{
		public CellTypePrefabDef(IDictionary<string, object> config)
		{
			Id = Data.Get<string>(config, "id");
			AssetId = Data.Opt<string>(config, "assetid");
			IconAssetId = Data.Opt<string>(config, "iconassetid");
			Category = Data.Opt<string>(config, "category");
			ShopId = Data.Opt<string>(config, "shopid");
		}

		public string Id { get; private set; }
		public string AssetId { get; private set; }
		public string IconAssetId { get; private set; }
		public string Category { get; private set; }
		public string ShopId { get; private set; }
	}
}
