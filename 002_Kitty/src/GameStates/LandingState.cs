using System;
using Core;
using Core.AsyncTasks;
using gs;
using Kitty.DataModel;
using Kitty.Managers;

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

		public override void OnEnter()
		{
			Stage = "data";
			KittyDataManager.Load(ConnectGameServices, Fail);
		}

		private void ConnectGameServices()
		{
			Stage = AnalyticsConsts.ItemLoadItemIds.GS_INIT;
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

			KittyLocalizationManager.Instance.Init();
			AsyncTask localization = KittyLocalizationManager.Instance.GetLoadLocalizationBundleTask();
			localization.TaskCompleted += task => Finish();
			localization.StartTask();
		}

		private void Finish()
		{
			Stage = "done";
			logger.Info("Landing done");
		}

		private void Fail(string error)
		{
			logger.Error("Landing failed at {0}: {1}", Stage, error);
			Stage = "failed";
		}
	}
}
