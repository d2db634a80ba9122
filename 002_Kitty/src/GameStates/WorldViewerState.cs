/*
 * Base state for scenes that show the world. On load it registers a world model under a fresh id
 * and collects every asset the scene needs. On enter it builds the world view and each manager's
 * view on top of it, and on exit it tears those views down. RegisterWorld must run before
 * AssetKeysToLoad is read, because the asset list includes the registered world's asset ids. The
 * id it stores is the one InitializeWorld later loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Kitty;
using Kitty.Characters;
using Kitty.DataModel;
using Kitty.Managers;
using gs.log;
using gs;
using gs.data;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Buildings;
using Core;
using Core.Networking;
using Core.Profiling;
using Kitty.Analytics;
using Core.AssetManager;

namespace Kitty.GameStates
{
	/// <summary>
	/// Base game state for any content that is rendered within the "2D" viewport.
	/// </summary>
	public abstract class WorldViewerState<T> : GameState<T> where T : BaseGameStateContainer
	{
		#region Public properties

		public World.World World { get; private set; }
		public List<string> WorldAssetIds { get; private set; }
		public abstract System.Collections.Generic.IDictionary<string, object> State { get; }
		public virtual IDictionary<string, object> RootConfig
		{
			get
			{
				return Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "world");
			}
		}
		public virtual IDictionary<string, object> Config
		{
			get
			{
				// With worldName "Main" the lookup key is "worlds.main", inside the "world"
				// section of the game config, because WorldName lowercases the state value.
				return Data.Get<IDictionary<string, object>>(RootConfig, "worlds." + WorldName);
			}
		}
		public virtual string WorldName
		{
			get
			{
				return ((string)stateData["worldName"]).ToLower();
			}
		}
		#endregion

		#region Protected fields

		protected string worldInstanceId;
		protected gs.log.Logger logger = LoggerFactory.GetLogger<WorldViewerState<T>>();

		#endregion

		#region Public implementation methods
		public virtual WorldModel RegisterWorld()
		{
			// Each registration gets a new id, so every load of the state gets its own world
			// instance. InitializeWorld loads the world under the id set here.
			worldInstanceId = System.Guid.NewGuid().ToString();
			return WorldManager.RegisterWorld(worldInstanceId, Config, State, RootConfig);
		}

		public override void OnLoad()
		{
			SessionProfiler.RecordSample();

			// This must occur before base.OnLoad() is called so all asset ids
			// are accounted for when computing progress
			WorldModel wm = RegisterWorld();
			WorldAssetIds = wm.GetAssetIds();
			
			base.OnLoad();
		}

		public override void OnEnter()
		{
			SessionProfiler.RecordSample();
			InitializeWorld();
			
			base.OnEnter();
		}

		public override void OnExit()
		{
			// The base exit runs before the world views are torn down.
			base.OnExit();
			
			UnloadWorld();	
		}

		/// <summary>
		/// Gets the asset keys to load.
		/// </summary>
		/// <value>The asset keys to load.</value>
		public override List<string> AssetKeysToLoad
		{
			get
			{
				// Keys from every source are appended as they are, with no de-duplication here.
				List<string> assetKeys = base.AssetKeysToLoad;
				
				// World asset ids.
				assetKeys.AddRange(WorldAssetIds);
				
				// Add placeable asset keys.
				var placeableDefs = PlaceableManager.GetPlaceableDefs();
				foreach (var placeableDef in placeableDefs)
				{
					// A placeable with no asset id is logged and skipped rather than adding an
					// empty key.
					if (string.IsNullOrEmpty(placeableDef.AssetId))
					{
						logger.Warn("Placeable {0} missing asset id.", placeableDef.Id);
						continue;
					}

					assetKeys.Add(placeableDef.AssetId);
				}

				// Add cell type assets
				List<CellTypePrefabDef> cellTypePrefabs = CellTypeManager.GetCellTypePrefabs();

				foreach (CellTypePrefabDef def in cellTypePrefabs)
				{
					assetKeys.Add(def.AssetId);
					assetKeys.Add(def.IconAssetId);
				}

				// Adds DustPoofParticleSystem3, DustPoofParticleSystem4 and
				// DustPoofParticleSystem5.
				for (int i = 3; i <= 5; i++)
				{
					assetKeys.Add("DustPoofParticleSystem" + i);
				}

				assetKeys.AddRange(BuildingConstructionState.GetAssetIds());
				assetKeys.Add("BuildingConstructedPresent");
				assetKeys.Add("WorldTrain");
				assetKeys.Add("WorldTrainCrate");
				assetKeys.Add("WorldTimedOrderCrate");
				
				assetKeys.AddRange(AudioManager.GetAssetsToLoad("onstartup"));
	
				assetKeys.AddRange(TerrainManager.AssetIdsToLoad);
				assetKeys.AddRange(RegionManager.AssetIdsToLoad);
				
				assetKeys.Add("CollectBonusFX");
				
				return assetKeys;
			}
		}

		protected override void OnLoaded()
		{
			SessionProfiler.RecordSample();
			TerrainManager.LoadTerrainSets();

			base.OnLoaded();
		}
		
		protected virtual void InitializeWorld()
		{
			SessionProfiler.RecordSample();
			
			BillboardedWorldSpriteManager.Instance.Init();
			// Needs a WorldContainer object in the open scene. Its transform becomes the parent of
			// the loaded world.
			World = WorldManager.LoadWorld(worldInstanceId, GameObject.Find("WorldContainer").transform);
			
			CityPropertiesManager.Instance.LoadView(World);
			TerrainManager.LoadView(World);
			RegionManager.LoadView(World);
			UntimedOrdersManager.LoadView(World);
			TimedOrdersManager.Instance.LoadView(World);
			WorldTrainsManager.Instance.LoadView();
			
			PlaceableManager.TryRegisterUnlockedPlaceables();
			
			// Listeners receive this after terrain, regions, orders, trains and placeables are in
			// place. It fires before pathfinding is scanned and before characters and kittens are
			// loaded.
			GlobalEventDispatcher.DispatchEvent("WORLD_INITIALIZED", null);
			
			// The pathfinding graph is rescanned once the world geometry and placeables exist.
			// Character and kitten views are loaded only after the scan.
			AstarPath.active.Scan();
			
			CharacterManager.LoadView(World);
			KittenManager.LoadView(World);
			
			RegionManager.InitUnlockFlow();

			CameraManager.SwitchActiveCamera("world", null);

			SessionProfiler.RecordSample();
		}

		protected virtual void UnloadWorld()
		{
			// Character views are unloaded first. The world itself is unloaded in the middle,
			// after the views that were loaded onto it.
			KittenManager.UnloadView();
			CharacterManager.UnloadView();
			RegionManager.UnloadView();
			CityPropertiesManager.Instance.UnloadView();
			TimedOrdersManager.Instance.UnloadView();
			UntimedOrdersManager.UnloadView();
			
			WorldManager.UnloadCurrentWorld();
			BillboardedWorldSpriteManager.Instance.Dispose();
			PlaceableManager.UnloadView();

			BuildingManager.UnloadView();
			SocialHelpManager.UnloadView();
			WorldTrainsManager.Instance.UnloadView();
		}
		#endregion
	}
}
