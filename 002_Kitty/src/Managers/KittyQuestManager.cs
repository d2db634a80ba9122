using System;
using System.Collections.Generic;
using gs.data;
using Kitty.Command;
using Kitty.DataModel;
using Kitty.Tracking;

namespace Kitty.Managers
{
	/// <summary>
	/// Quest states in the player state "quests" ({questId: int state}); a quest not yet there is
	/// InProgress. A requirement's progress is the ActionTracker count at its id.
	/// </summary>
	public static class KittyQuestManager
	{
		private const string QUESTS_KEY = "quests";

		public static void Begin()
		{
			RunChecks();
		}

		public static void AddReplays()
		{
		}

		public static void End()
		{
		}

		public static int GetQuestState(string questId)
		{
			object state;
			return Quests.TryGetValue(questId, out state) ? Convert.ToInt32(state) : (int)BaseQuestDef.State.InProgress;
		}

		public static void SetQuestState(string questId, int state)
		{
			Quests[questId] = state;
		}

		public static bool IsQuestCompleted(string questId)
		{
			return GetQuestState(questId) >= (int)BaseQuestDef.State.ReadyToClaim;
		}

		public static int GetCompletionReqProgressValue(string questId, string requirementId)
		{
			return (int)ActionTracker.GetTrackCount(requirementId);
		}

		/// <summary>
		/// Moves each InProgress achievement tier whose requirements have all reached their targets
		/// to ReadyToClaim.
		/// </summary>
		public static void RunChecks()
		{
			foreach (AchievementGroupDef group in AchievementsManager.InGameAchievementGroups)
			{
				foreach (AchievementDef def in group.AchievementDefs)
				{
					if (GetQuestState(def.Id) == (int)BaseQuestDef.State.InProgress
						&& def.CompletionReqList.TrueForAll(req => GetCompletionReqProgressValue(def.Id, req.Id) >= req.Target))
					{
						SetQuestState(def.Id, (int)BaseQuestDef.State.ReadyToClaim);
					}
				}
			}
		}

		/// <summary>
		/// A chain run by CommandChainExecutionAction has ended (null when its state data was
		/// invalid).
		/// </summary>
		public static void OnCommandChainComplete(CommandChain chain)
		{
		}

		private static IDictionary<string, object> Quests
		{
			get { return Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, QUESTS_KEY, new Dictionary<string, object>()); }
		}
	}
}
