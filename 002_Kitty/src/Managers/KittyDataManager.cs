/*
 * Loads two bundled JSON text assets into static dictionaries and decides whether config and state
 * reads come from those dictionaries (offline) or from the live GS API. Load must succeed before
 * Config0, State0 or any offline read returns data. OnStateChangeForced maps changed state paths
 * to update flags and reloads the player model, the world or the inventory to match.
 */
namespace Kitty.Managers
{
	using System.Collections.Generic;
	using DataModel;
	using GameStates;
	using GameStates.World;
	using gs;
	using gs.data;
	using gs.log;
	using Core.AssetManager;
	using Core.Profiling;
	using UnityEngine;
	using System;


	public static class KittyDataManager
	{
		private static Logger logger = LoggerFactory.GetLogger<Utils.DefaultLogger>();
		private const string state0AssetId = "state0";
		private const string config0AssetId = "config0";
		private static Dictionary<string, object> config0;
		private static Dictionary<string, object> state0;

		public static bool OfflineMode = false;

		private const string RELOAD_ACCOUNT_KEY = "account.";
		private const string RELOAD_INVENTORY_KEY = "inventory.";

		/// <summary>
		/// Bit flags, so the kinds of update found across several changed paths can be OR-ed into
		/// one value.
		/// </summary>
		private enum UpdateTypes
		{
			None = 0,
			Account = 1 << 0,
			World = 1 << 1,
			Inventory = 1 << 2,
		}

		private static List<string> reloadWorldKeys = new List<string>
		{
			"timewarp",
		};

		public static void Load(Action successCallback, Action<string> failureCallback)
		{
			// Parses config0 and then state0, stopping at the first missing or unparsable asset. A
			// config0 that parsed stays assigned even if state0 then fails, and successCallback
			// runs only when both parse.
			AssetManager.Instance.LoadAssetsAsync(new List<string>() { config0AssetId, state0AssetId }, (loadProxy) =>
			{
				TextAsset config0Asset = AssetManager.Instance.Instantiate<TextAsset>(config0AssetId);

				string error = null;

				if (config0Asset == null)
				{
					error = "Config0 cannot be found";
					logger.Error(error);
					if (failureCallback != null)
					{
						failureCallback(error);
					}
					return;
				}
					
				config0 = JSON.Parse<Dictionary<string, object>>(config0Asset.text);

				if(config0 == null)
				{
					error = string.Format("Config0 cannot be parsed: {0}", config0Asset.text);
					logger.Error(error);
					if (failureCallback != null)
					{
						failureCallback(error);
					}
					return;
				}

				TextAsset state0Asset = AssetManager.Instance.Instantiate<TextAsset>(state0AssetId);

				if (state0Asset == null)
				{
					error = "State0 cannot be found";
					logger.Error(error);
					if (failureCallback != null)
					{
						failureCallback(error);
					}
					return;
				}

				state0 = JSON.Parse<Dictionary<string, object>>(state0Asset.text);

				if (state0 == null)
				{
					error = string.Format("State0 cannot be parsed: {0}", state0Asset.text);
					logger.Error(error);
					if (failureCallback != null)
					{
						failureCallback(error);
					}
					return;
				}

				if (successCallback != null)
				{
					successCallback();
				}

			}, null, false);
		}

		public static void Init()
		{
			SessionProfiler.RecordSample(string.Empty);
			GS.Api.OnStateChange += OnStateChange;
			SessionProfiler.RecordSample(string.Empty);
		}

		public static void ForceDiskCommit()
		{
			// Sends only a global event with no payload, so the flush happens only if some
			// listener handles "STATE_FLUSH_REQUESTED".
			Core.GlobalEventDispatcher.DispatchEvent("STATE_FLUSH_REQUESTED", null);
		}

		public static void OnStateChange(object sender, EventArgs e)
		{}

		/// <summary>
		/// Prefix match: IndexOf == 0 means the path starts with the key, and the checks run
		/// account, then inventory, then world keys. For example, "account.coins" gives Account,
		/// "timewarp.end" gives World, and "inventory" without the dot gives None.
		/// </summary>
		private static UpdateTypes GetUpdateType(string path)
		{
			if (path.IndexOf(RELOAD_ACCOUNT_KEY) == 0)
			{
				return UpdateTypes.Account;
			}

			if (path.IndexOf(RELOAD_INVENTORY_KEY) == 0)
			{
				return UpdateTypes.Inventory;
			}

			for (int i = 0; i < reloadWorldKeys.Count; ++i)
			{
				if (path.IndexOf(reloadWorldKeys[i]) == 0)
				{
					return UpdateTypes.World;
				}
			}

			return UpdateTypes.None;
		}

		/// <summary>
		/// Example: ["account.x", "inventory.y"] gives Account|Inventory, so the player model
		/// reinitialises, and the inventory also reinitialises if a WorldState is current.
		/// </summary>
		public static void OnStateChangeForced(List<string> paths)
		{
			UpdateTypes update = UpdateTypes.None;

			for (int i = 0; i < paths.Count; i++)
			{
				update |= GetUpdateType(paths[i]);
			}

			// The account reload runs whatever the current game state is.
			if ((update & UpdateTypes.Account) == UpdateTypes.Account)
			{
				PlayerModel.Instance.Init();
			}
				
			if (KittyGameStateController.Instance.CurrentState is WorldState)
			{
				// World takes precedence: switching to "Landing" skips the inventory reload even
				// when inventory paths changed too.
				if ((update & UpdateTypes.World) == UpdateTypes.World)
				{
					KittyGameStateController.Instance.ChangeState("Landing", null, false);
				}
				else if ((update & UpdateTypes.Inventory) == UpdateTypes.Inventory)
				{
					InventoryManager.Init();
				}
			}
		}

		/// <summary>
		/// Null until Load has parsed config0.
		/// </summary>
		public static Dictionary<string, object> Config0
		{
			get
			{
				return config0;
			}
		}
		public static IDictionary<string, object> Config
		{
			get
			{
				// In offline mode this is config0 from Load, so it stays null until Load succeeds.
				return OfflineMode ? config0 : GS.Api.Config;
			}
		}

		public static Dictionary<string, object> State0
		{
			get
			{
				return state0;
			}
		}

		public static IDictionary<string, object> State
		{
			get
			{
				if (GS.GetAPI(null) == null)
				{
					logger.Error("GS API is null");
				}
				return OfflineMode ? state0 : GS.Api.State;
			}
		}
	}
}
