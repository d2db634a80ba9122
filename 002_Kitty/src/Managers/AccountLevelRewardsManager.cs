using System;
using System.Linq;
using Core;
using Kitty.DataModel;
using gs;
using gs.data;
using gs.log;
using gs.util;
using Kitty.Utils;

namespace Kitty.Managers
{
	public static class AccountLevelRewardsManager
	{
		#region Public properties

		public const string DATA_PATH_KEY = "accountlevelrewards";
		public const string ACCOUNT_LEVEL_PREFIX = "l";

		#endregion

		#region Public implementation methods

		/// <summary>
		/// Raised when account level is leveled up and rewards are claimed.	
		/// </summary>
		public static event Action<PropertyContainer> LevelUpRewardsClaimed;
		#endregion

		#region Public methods

		/// <summary>
		/// Inits the class
		/// </summary>
		public static void Init()
		{
			Core.Profiling.SessionProfiler.RecordSample();
			
			var playerModel = PlayerModel.Instance;
			playerModel.XpChangedEvent += OnPlayerXpChanged;
			
			Core.Profiling.SessionProfiler.RecordSample();
		}

		/// <summary>
		/// Disposes of the class
		/// </summary>
		public static void Dispose()
		{
			var playerModel = PlayerModel.Instance;
			playerModel.XpChangedEvent -= OnPlayerXpChanged;
		}

		/// <summary>
		/// Gets the loot container model for the specified account level.
		/// </summary>
		/// <param name="accountLevel">Account level.</param>
		public static LootContainerModel GetRewards(int accountLevel)
		{
			LootContainerModel containerModel = null;
			// Builds a config path such as "accountlevelrewards.l5" for level 5.
			string accountLevelRewardId = DATA_PATH_KEY + "." + ACCOUNT_LEVEL_PREFIX + accountLevel;
			if (KittyDataManager.Config.Has(accountLevelRewardId))
			{
				containerModel = LootManager.GetLoot(KittyDataManager.Config.Get<string>(accountLevelRewardId), 1);
			}
			else
			{
				logger.Error("Could not find loot table assigned to account level '{0}'", accountLevel);
			}

			// Null when the level has no loot table configured.
			return containerModel;
		}

		#endregion

		#region Private implementation methods

		/// <summary>
		/// Handles player xp change event - invoke LevelUpRewardsClaimed event.
		/// </summary>
		/// <param name="context">Context of change.</param>
		private static void OnPlayerXpChanged(XpDeltaContext context)
		{
			
			// Covers every level gained in one XP change. Example: old level 3, new level 5 gives
			// rewards for 4 and 5; no level change gives none.
			for (int level = context.OldLevelCurve.Level + 1; level <= context.NewLevelCurve.Level; level++)
			{
				LootContainerModel rewards = GetRewards(level);
				// ToArray below runs ClaimLoot for every reward, even with no subscriber to the
				// event. A level with no loot table claims nothing but is still announced.
				var claimedRewards = from r in rewards ?? new LootContainerModel()
									select new ClaimedLootModel(r,
										LootManager.ClaimLoot(r, "Level up", "Collect"));
				var data = new PropertyContainer(
					"popupId", "levelup",
					"level", (long) level,
					"claimedRewards", claimedRewards.ToArray());
				if (LevelUpRewardsClaimed != null)
				{
					LevelUpRewardsClaimed(data);
				}
			}
		}

		#endregion

		#region Private properties

		private static Logger logger = LoggerFactory.GetLogger<DefaultLogger>();

		#endregion
	}
}
