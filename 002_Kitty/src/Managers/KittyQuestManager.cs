using System;
using System.Collections.Generic;
using Core;
using gs.data;
using Kitty.Command;
using Kitty.DataModel;
using Kitty.GameStates.World;
using Kitty.GameStates.World.Actions;
using Kitty.Tracking;

namespace Kitty.Managers
{
	/// <summary>
	/// Quest states in the player state "quests" ({questId: int state}); a quest not yet there is
	/// InProgress. A requirement's progress is the ActionTracker count at its id.
	/// A quest entering a state (its phase) plays the command chain config "questchains" gives for it
	/// ({questId: {phase: [command, ...]}}); the player state "questchains" ({questId: phase}) keeps
	/// the chains not yet finished, which are played again when the world is entered.
	/// </summary>
	public static class KittyQuestManager
	{
		private const string QUESTS_KEY = "quests";
		private const string CHAINS_KEY = "questchains";

		// Between AddReplays and End a chain is queued on the world at once.
		private static bool worldEntered;

		public static void Begin()
		{
			worldEntered = false;
			RunChecks();
		}

		public static void AddReplays()
		{
			worldEntered = true;
			foreach (KeyValuePair<string, object> chain in PendingChains)
			{
				QueueChain(chain.Key, (string)chain.Value);
			}
		}

		public static void End()
		{
			worldEntered = false;
		}

		public static int GetQuestState(string questId)
		{
			object state;
			return Quests.TryGetValue(questId, out state) ? Convert.ToInt32(state) : (int)BaseQuestDef.State.InProgress;
		}

		public static void SetQuestState(string questId, int state)
		{
			Quests[questId] = state;
			string phase = ((BaseQuestDef.State)state).ToString();
			if (ChainData(questId, phase) != null)
			{
				PendingChains[questId] = phase;
				if (worldEntered)
				{
					QueueChain(questId, phase);
				}
			}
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
			if (chain != null)
			{
				PendingChains.Remove(chain.QuestId);
			}
		}

		private static void QueueChain(string questId, string phase)
		{
			((WorldState)KittyGameStateController.Instance.CurrentState).QueueAction(new CommandChainExecutionAction(), new PropertyContainer(
				CommandChainExecutionAction.CHAIN_DATA_KEY, new List<object>(ChainData(questId, phase)),
				CommandChainExecutionAction.QUEST_ID_KEY, questId, CommandChainExecutionAction.QUEST_PHASE_KEY, phase));
		}

		private static IList<object> ChainData(string questId, string phase)
		{
			return Data.Opt<IDictionary<string, object>>(KittyDataManager.Config, CHAINS_KEY).Opt<IDictionary<string, object>>(questId).Opt<IList<object>>(phase);
		}

		private static IDictionary<string, object> Quests
		{
			get { return Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, QUESTS_KEY, new Dictionary<string, object>()); }
		}

		private static IDictionary<string, object> PendingChains
		{
			get { return Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, CHAINS_KEY, new Dictionary<string, object>()); }
		}
	}
}
