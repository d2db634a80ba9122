using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A chest (config "lockboxes.&lt;id&gt;"); its quality names the prefab.
	/// </summary>
	public class LockboxDef
	{
		public LockboxDef(string id)
		{
			Id = id;
			QualityId = Data.Get<string>(KittyDataManager.Config, "lockboxes." + id + ".qualityid");
		}

		public string Id { get; private set; }
		public string QualityId { get; private set; }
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
	/// The world chest's saved state (state "worldlockbox").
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

		public void Init()
		{
		}
	}
}
