using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel.Buildings
{
	/// <summary>
	/// A building of the config map "buildings" (id → {displaynameid, displaynameidplural, group,
	/// debrisclearerid, buildtimerequirement, assetid, class}).
	/// </summary>
	public class BuildingDef
	{
		public BuildingDef(string id)
		{
			Id = id;
			IDictionary<string, object> entry = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, BuildingManager.BUILDINGS_KEY + "." + id);
			DisplayNameId = Data.Opt<string>(entry, "displaynameid", null);
			DisplayNameIdPlural = Data.Opt(entry, "displaynameidplural", DisplayNameId);
			Group = Data.Opt<string>(entry, "group", null);
			DebrisClearerId = Data.Opt<string>(entry, "debrisclearerid", null);
			BuildTimeRequirement = Data.Opt(entry, "buildtimerequirement", 0);
			AssetId = Data.Opt<string>(entry, "assetid", null);
			Class = Data.Opt<string>(entry, "class", null);
		}

		public string Id { get; private set; }
		public string DisplayNameId { get; private set; }
		public string DisplayNameIdPlural { get; private set; }
		public string Group { get; private set; }
		public string DebrisClearerId { get; private set; }

		public string AssetId { get; private set; }

		/// <summary>The building's component class in Kitty.GameStates.World.Buildings; null for BaseBuilding.</summary>
		public string Class { get; private set; }

		/// <summary>Seconds to build; 0 builds at once.</summary>
		public int BuildTimeRequirement { get; private set; }
	}

	public class BuildingMaterialDef : ItemDef
	{
		public BuildingMaterialDef(string id) : base(id)
		{
		}
	}

	/// <summary>An upgrade material; "buildingtype" is "production", "storage" or another kind.</summary>
	public class BuildingUpgradeMaterialDef : ItemDef
	{
		public BuildingUpgradeMaterialDef(string id) : base(id)
		{
			BuildingType = Data.Opt<string>(Entry, "buildingtype", null);
		}

		public string BuildingType { get; private set; }
	}
}
