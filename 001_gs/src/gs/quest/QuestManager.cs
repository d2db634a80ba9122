/*
 * Declares quest activation, config and state lookups, requirement checks and completion control,
 * alongside an OnQuestStateChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace gs.quest {
	public interface QuestManager {
		event EventHandler OnQuestStateChanged;

		bool ActivateQuest(string Id);
		/// <summary>
		/// RunChecks sits beside four separate checks: unlock, completion, expiry and completion
		/// reversal.
		/// </summary>
		void RunChecks();
		void RunUnlockRequirementsCheck();
		void RunCompletionRequirementsCheck();
		void RunExpireRequirementsCheck();
		void RunRevertCompletionCheck();

		// getters
		IDictionary<string, Object> GetQuestConfig(string identifier);
		IDictionary<string, Object> GetQuestState(string identifier);
		/// <summary>
		/// Unlike the other getters, GetQuestStates takes a numeric state instead of an identifier.
		/// </summary>
		IDictionary<string, Object> GetQuestStates(int state);
		IDictionary<string, Object> GetReward(string identifier);
		IDictionary<string, Object> GetProgress(string identifier);
		bool IsCompleted(string identifier);

		void ResetQuest(string identifier);
		bool CompleteManualQuest(string identifier);
		bool ForceComplete(string id);
		long GetTimeToExpiration(string id);
	}
}
