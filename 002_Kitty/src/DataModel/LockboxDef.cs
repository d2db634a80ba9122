using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A chest (config "lockboxes.&lt;id&gt;"); its quality names the prefab, "premiumcost" is the gems it opens for.
	/// Its loot is the gacha box of its id.
	/// </summary>
	public class LockboxDef
	{
		public LockboxDef(string id)
		{
			Id = id;
			QualityId = Data.Get<string>(KittyDataManager.Config, "lockboxes." + id + ".qualityid");
			PremiumCost = Data.Get<int>(KittyDataManager.Config, "lockboxes." + id + ".premiumcost");
		}

		public string Id { get; private set; }
		public string QualityId { get; private set; }
		public int PremiumCost { get; private set; }
	}

	/// <summary>
	/// A chest quality (config "lockboxqualities.&lt;id&gt;").
	/// </summary>
	public class LockboxQualityDef
	{
		public LockboxQualityDef(string id)
		{
			Id = id;
			PrefabAssetId = Data.Get<string>(KittyDataManager.Config, "lockboxqualities." + id + ".prefabassetid");
		}

		public string Id { get; private set; }
		public string PrefabAssetId { get; private set; }
	}

	/// <summary>
	/// The chest the player's world offers (config "worldlockbox", optional).
	/// </summary>
	public class WorldLockboxDef
	{
		public WorldLockboxDef(IDictionary<string, object> config)
		{
			LockboxId = Data.Opt<string>(config, "lockboxid");
		}

		public string LockboxId { get; private set; }
	}

	/// <summary>
	/// The world chest's saved state (state "worldlockbox"): the grid ("gridid") and cell ("cellindex") the chest
	/// stands on; no grid while no chest stands.
	/// </summary>
	public class WorldLockboxModel
	{
		public WorldLockboxModel(IDictionary<string, object> state, WorldLockboxDef def)
		{
			State = state;
			Def = def;
		}

		public IDictionary<string, object> State { get; private set; }
		public WorldLockboxDef Def { get; private set; }
		public string GridId { get; private set; }
		public int CellIndex { get; private set; }

		public void Init()
		{
			GridId = Data.Opt<string>(State, "gridid");
			CellIndex = Data.Opt(State, "cellindex", -1);
		}

		/// <summary>The chest stands on that cell; a null grid and -1 once it is gone.</summary>
		public void SetCell(string gridId, int cellIndex)
		{
			GridId = gridId;
			CellIndex = cellIndex;
			Data.Set(State, "gridid", gridId);
			Data.Set(State, "cellindex", cellIndex);
		}
	}
}
