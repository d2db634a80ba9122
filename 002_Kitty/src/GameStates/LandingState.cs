using System;
using Core;
using Core.AsyncTasks;
using gs;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Services;

namespace Kitty.GameStates
{
	/// <summary>
	/// Loads the game before the world: bundled data, game services and the server clock, the player, the
	/// managers and localisation, in the order of AnalyticsConsts.ItemLoadItemIds.
	/// </summary>
	public class LandingState : GameState<LandingUI>
	{
		private static readonly gs.log.Logger logger = LoggerFactory.GetLogger<LandingState>();

		public string Stage { get; private set; }

		private bool connected;

		public override void OnEnter()
		{
			Stage = "data";
			KittyDataManager.Load(ConnectGameServices, Fail);
		}

		private void ConnectGameServices()
		{
			Stage = AnalyticsConsts.ItemLoadItemIds.GS_INIT;
			// Landing runs again when the world is left: the client stays connected, with the player's state, and
			// the language data stays loaded.
			connected = GS.Api != null;
			if (connected)
			{
				InitPlayer();
				return;
			}
			GS.Connect(() =>
			{
				KittyDataManager.Init();
				ServerTimestampManager.SyncOnForeground = true;
				IAsyncTask clock = ServerTimestampManager.UpdateFromServer(true);
				clock.TaskCompleted += task => InitPlayer();
				clock.TaskError += task => Fail("The server clock cannot be read");
				clock.StartTask();
			}, Fail);
		}

		private void InitPlayer()
		{
			Stage = AnalyticsConsts.ItemLoadItemIds.PLAYER_INIT;
			PlayerModel.Instance.Init();

			Stage = AnalyticsConsts.ItemLoadItemIds.MANAGER_INIT;
			InventoryManager.Init();
			ItemManager.LoadDefs();
			GoodsManager.LoadDefs();
			BuildingManager.LoadDefs();
			CellTypeManager.LoadDefs();
			TerrainManager.LoadDefs();
			AchievementsManager.LoadDefs();
			// Landing runs again when the world is left, so defs and subscriptions are dropped first.
			LockboxManager.Dispose();
			LockboxManager.LoadDefs();
			LockboxManager.Init();
			SocialHelpManager.Dispose();
			SocialHelpManager.LoadDefs();
			SocialHelpManager.Init();
			SocialHelpManager.GetStartupAsyncTasks().StartTask();
			AccountLevelRewardsManager.Dispose();
			AccountLevelRewardsManager.Init();
			ShopManager.LoadDefs();
			IAPManager.Instance.LoadDefs();
			ClanDataManager.LoadDefs();
			KittyChatManager.Instance.Init();
			KittyServices.Init().StartTask();

			if (connected)
			{
				Finish();
				return;
			}
			KittyLocalizationManager.Instance.Init();
			AsyncTask localization = KittyLocalizationManager.Instance.GetLoadLocalizationBundleTask();
			localization.TaskCompleted += task => Finish();
			localization.StartTask();
		}

		private void Finish()
		{
			Stage = "done";
			logger.Info("Landing done");
			controller.ChangeState("World", new PropertyContainer("worldName", "default"));
		}

		private void Fail(string error)
		{
			logger.Error("Landing failed at {0}: {1}", Stage, error);
			Stage = "failed";
		}
	}
}
