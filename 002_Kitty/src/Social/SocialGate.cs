/*
 * Reads feature switches from GlobalsManager, and every switch is off when its key is missing.
 * Some switches also depend on player progress: level, a completed quest or a usable building.
 */
using Kitty.DataModel;
using Kitty.Managers;

namespace Kitty.Social
{
	public static class SocialGate
	{
		public static bool FriendFeatureEnabled
		{
			get { return GlobalsManager.Opt<bool>("friend-feature-enabled", false); }
		}

		public static bool VisitingFeatureEnabled
		{
			get { return GlobalsManager.Opt<bool>("visiting-feature-enabled", false); }
		}

		public static bool HelpingFeatureEnabled
		{
			get
			{
				if (!GlobalsManager.Opt<bool>("helping-feature-enabled", false)) return false;
				
				// An empty quest id means that no quest has to be completed before helping is
				// available.
				string questId = GlobalsManager.Opt<string>("social-help-required-completed-quest-id", string.Empty);
				
				if (!string.IsNullOrEmpty(questId) && !KittyQuestManager.IsQuestCompleted(questId)) return false;
				
				return true;
			}
		}

		public static bool FacebookFeatureEnabled
		{
			get { return GlobalsManager.Opt<bool>("facebook-feature-enabled", false); }
		}

		public static bool ClanFeatureEnabled
		{
			get { return GlobalsManager.Opt<bool>("clan-feature-enabled", false); }
		}

		public static bool ClanChatFeaturedEnabled
		{
			// Clan chat and clan competition also need the main clan switch to be on.
			get { return ClanFeatureEnabled && GlobalsManager.Opt<bool>("clan-chat-feature-enabled", false); }
		}

		public static bool ClanCompFeatureEnabled
		{
			get { return ClanFeatureEnabled && GlobalsManager.Opt<bool>("clan-comp-enabled", false); }
		}

		public static bool SocialHubUnlocked
		{
			// With the default unlock level of 0, the hub is unlocked for any player level of 0 or
			// more.
			get { return PlayerModel.Instance.Level >= GlobalsManager.Opt<int>("social-hub-unlock-level", 0); }
		}

		public static bool ClanFeatureUnlocked
		{
			get
			{
				if (!ClanFeatureEnabled) return false;

				return BuildingManager.IsBuildingUnlockedAndUseable("clubhouse");
			}
		}
	}
}
