/*
 * Keeps static registries of lockbox and lockbox-quality definitions read from the config, plus
 * the single world lockbox definition and its state model. LoadDefs must run before Init, because
 * Init builds the WorldLockboxModel from saved state and the WorldLockboxDef that LoadDefs sets.
 * CreateLockbox resolves a definition to its quality's prefab, loads and instantiates it
 * asynchronously, initializes the Lockbox component and hands it to the caller's callback. Dispose
 * clears all of it, so LoadDefs can be called again afterwards.
 */
using gs;
using gs.data;
using gs.log;
using Kitty.DataModel;
using System.Collections.Generic;
using Core.AssetManager;
using Kitty.GameStates.World;
using Kitty.Utils;
using System;
using UnityEngine;

namespace Kitty.Managers
{
	public static class LockboxManager
	{	
    private static gs.log.Logger logger = LoggerFactory.GetLogger<DefaultLogger>();
		/// <summary>
		/// Keyed by the config key under "lockboxes". Only LoadDefs fills it, and Dispose empties
		/// it.
		/// </summary>
		private static Dictionary<string, LockboxDef> lockboxDefs = new Dictionary<string, LockboxDef>();
		private static Dictionary<string, LockboxQualityDef> lockboxQualityDefs = new Dictionary<string, LockboxQualityDef>();

		private const string WORLD_LOCKBOX_DEF_PATH = "worldlockbox";
		private const string WORLD_LOCKBOX_STATE_PATH = "worldlockbox";

		public static WorldLockboxDef WorldLockboxDef { get; private set; }
		public static WorldLockboxModel WorldLockboxModel { get; private set; }

		public static void LoadDefs()
		{
			IDictionary<string, object> lockboxdefData = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "lockboxes");
			foreach (string key in lockboxdefData.Keys)
			{
				// Dictionary.Add throws ArgumentException on a key that is already present, so
				// calling LoadDefs twice without Dispose in between fails here.
				lockboxDefs.Add(key, new LockboxDef(key));
			}

			lockboxdefData = Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "lockboxqualities");
			foreach (string key in lockboxdefData.Keys)
			{
				lockboxQualityDefs.Add(key, new LockboxQualityDef(key));
			}

			// We only have one world lockbox def, so we don't store it 
			// with the rest of the lockbox defs.
      WorldLockboxDef = new WorldLockboxDef(Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, WORLD_LOCKBOX_DEF_PATH, null));
		}

		public static void Init()
		{
			// The Data.Obj() fallback means a missing saved state gives the model an empty
			// dictionary rather than nothing.
			WorldLockboxModel = new WorldLockboxModel(Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, WORLD_LOCKBOX_STATE_PATH, Data.Obj()), WorldLockboxDef);
			WorldLockboxModel.Init();
		}

    public static void Dispose()
    {
      WorldLockboxModel = null;
      WorldLockboxDef = null;
      lockboxDefs.Clear();
      lockboxQualityDefs.Clear();
    }

		/// <summary>
		/// When the def or its quality is missing, this returns without ever invoking the callback.
		/// Otherwise the callback runs only after the asset load completes, so callers cannot rely
		/// on a synchronous result.
		/// </summary>
		public static void CreateLockbox(LockboxDef lockboxDef, Action<Lockbox> lockBoxCreatedAction)
		{
			if (lockboxDef == null)
			{
				logger.Warn("LockboxDef was null!");
				return;
			}

			LockboxQualityDef qualityDef = GetLockboxQualityDef(lockboxDef.QualityId);
			if (qualityDef == null)
			{
				logger.Warn("Could not find LockboxQualityDef with id '{0}'!", lockboxDef.QualityId);
				return;
			}
			string prefabAssetId = qualityDef.PrefabAssetId;

      AssetManager.Instance.LoadAssetAsync(prefabAssetId, 
				(loadProxy) =>
				{
          // The load proxy is not used; the prefab is instantiated by the same asset id once
          // loading finishes.
          Lockbox lockbox = AssetManager.Instance.Instantiate<GameObject>(prefabAssetId).GetComponent<Lockbox>();
					lockbox.Init(lockboxDef);
          lockBoxCreatedAction(lockbox);
				});
		}

		public static void CreateLockbox(string lockboxId, Action<Lockbox> lockBoxCreatedAction)
		{
			LockboxDef lockboxDef = GetLockboxDef(lockboxId);
			if (lockboxDef == null)
			{
				logger.Warn("Could not load LockboxDef with id '{0}'!", lockboxId);
				return;
			}

			CreateLockbox(lockboxDef, lockBoxCreatedAction);
		}

		/// <summary>
		/// A null id, an empty id and an unknown id all return null.
		/// </summary>
		public static LockboxDef GetLockboxDef(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			LockboxDef lockboxDef = null;
			if (lockboxDefs.TryGetValue(id, out lockboxDef))
			{
				return lockboxDef;
			}

			return null;
		}

		public static LockboxQualityDef GetLockboxQualityDef(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			LockboxQualityDef lockboxQualityDef = null;
			if (lockboxQualityDefs.TryGetValue(id, out lockboxQualityDef))
			{
				return lockboxQualityDef;
			}

			return null;
		}
	}
}
