/*
 * Drives the rewards tab of the competition screen, where the player picks one reward for each
 * score checkpoint the clan has reached and then claims them. Show subscribes to the global reward
 * and leaderboard events and refreshes the view; Hide clears the cached groups, hides the tooltip
 * and unsubscribes the same events, so the two lists must stay paired. The reward groups are read
 * from CompetitionDataManager once per showing and reused by every event until Hide, so a choice
 * made through the tooltip persists across redraws. Whether the competition has ended decides if
 * the groups are drawn as a preview or for collection.
 */
namespace Kitty.Social
{
    using Core;
    using Kitty.Managers;
    using Kitty.Social.Competitions;
    using Kitty.Utils;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class CompetitionRewardUC : ICompetitionUC, IEventHandler
    {
        #region Fields

        private CompetitionVH competitionVH;
        private CompetitionRewardsVH rewardVH;
        /// <summary>
        /// Cached copy of manager.RewardGroupVOs; null until the first UpdateView after Show, and
        /// reset in Hide so the next showing reloads it.
        /// </summary>
        private RewardGroupVO[] rewardGroupVOs;

        #endregion Fields

        #region Constructors

        public CompetitionRewardUC()
        {
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            this.competitionVH = null;
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            this.rewardGroupVOs = null;
            this.competitionVH.SetActiveContent(null);
            this.competitionVH.Tooltip.Hide();
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_REWARD_ENTRY_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_REWARD_CHOSEN", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_REWARD_CLAIM_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_OPEN_LEADERBOARD_PRESSED", this);
        }

        public void HandleEvent(string eventType, object eventData)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            switch (eventType)
            {
                case "CLAN_COMP_REWARD_CLAIM_PRESSED":
                    List<RewardEntryVO> selectedEntries = new List<RewardEntryVO>();

                    // Groups are walked in order, and the walk stops at the first group that is
                    // locked or needs more than the clan's score, so only the leading run of
                    // reached groups is claimed. Example: with required scores 100, 200 and 300
                    // and a clan score of 250, the first two groups are considered. If any of them
                    // has no selected entry, the handler returns and nothing is claimed.
                    foreach (RewardGroupVO groupVO in this.rewardGroupVOs)
                    {
                        if (!groupVO.unlocked || groupVO.requiredScore > manager.ClientClanScore)
                        {
                            break;
                        }
                        RewardEntryVO selectedEntryVO = groupVO.SelectedEntry;
                        if (selectedEntryVO == null)
                        {
                            return;
                        }
                        selectedEntries.Add(selectedEntryVO);
                    }
                    // The order is claim, then finalize the manager state, then switch to the task
                    // tab.
                    manager.ClaimCheckpointRewards(selectedEntries);
                    manager.FinalizeState();
                    this.competitionVH.TabContainer.SelectTab(CompetitionVH.TASK_TAB, true);
                    break;

                case "CLAN_COMP_OPEN_LEADERBOARD_PRESSED":
                    // The leaderboard arrives asynchronously and is shown only if the reward
                    // content is still active when it comes back, so a late reply after a tab
                    // switch does nothing.
                    manager.GetGlobalLeaderboard((Leaderboard leaderboard) => { if (this.rewardVH.gameObject.activeSelf) { this.competitionVH.GlobalLeaderboard.Show(leaderboard); } });
                    break;

                case "CLAN_COMP_REWARD_ENTRY_PRESSED":
                    // Entry presses are ignored until checkpoint rewards are ready to collect.
                    if (!CompetitionDataManager.Instance.ReadyToCollectCheckpointRewards)
                    {
                        return;
                    }

                    CompetitionRewardEntry entry = (CompetitionRewardEntry)eventData;
                    RewardEntryVO entryVO = null;
                    // Unlike the claim loop, this skips unreached groups with continue and
                    // searches every reached group for the entry whose Guid matches the pressed
                    // one; the first match opens the tooltip at the pressed entry's position.
                    foreach (RewardGroupVO groupVO in this.rewardGroupVOs)
                    {
                        if (!groupVO.unlocked || groupVO.requiredScore > manager.ClientClanScore)
                        {
                            continue;
                        }
                        entryVO = groupVO.entries.FirstOrDefault(x => x.Guid == entry.EntryVOGuid);
                        if (entryVO != null)
                        {
                            this.competitionVH.Tooltip.UpdateForRewards(entryVO, manager.CompetitionEnded, entry.transform.position, onChosenPressed: () =>
                            {
                                // The callback captures this groupVO, so the selection is recorded
                                // on the cached group; it then hides the tooltip and redraws.
                                groupVO.SelectEntry(entry.EntryVOGuid);
                                this.competitionVH.Tooltip.Hide();
                                this.UpdateView();
                            });
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the tab click.
        /// </summary>
        /// <returns><c>true</c>, if tab click was handled, <c>false</c> otherwise.</returns>
        /// <param name="tabIndex">Tab index.</param>
        /// <param name="targetTab">Target tab.</param>
        public bool HandlesTabClick(int tabIndex, ref int targetTab)
        {
            // targetTab is set to the reward tab on every call, even when the click is not
            // rejected.
            targetTab = CompetitionVH.REWARD_TAB;
            int currentTab = this.competitionVH.TabContainer.CurrentTab;

            if (targetTab == currentTab)
            {
                return false;
            }

            CompetitionDataManager manager = CompetitionDataManager.Instance;
            // When the current tab is another tab, the rewards are ready and league rewards are
            // already collected, the click is rejected with a message, the current tab is passed
            // along, and true is returned.
            if (manager.ClientRewardsReady && manager.State.CollectedLeagueRewards)
            {
                this.competitionVH.ShowTabClickRejectedMessage(LocalizationUtils.Get("clan-comp-collect-rewards"), currentTab);
                return true;
            }
            return false;
        }

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
            this.rewardVH = competitionVH.RewardContent;
        }

        public void Show()
        {
            this.competitionVH.SetActiveContent(this.rewardVH.gameObject);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_REWARD_CLAIM_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_REWARD_CHOSEN", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_REWARD_ENTRY_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_OPEN_LEADERBOARD_PRESSED", this, true);
            this.UpdateView();
        }

        public void Update()
        {
        }

        public void UpdateView()
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            if (this.rewardGroupVOs == null)
            {
                this.rewardGroupVOs = manager.RewardGroupVOs;
            }

            if (manager.CompetitionEnded)
            {
                // Only showing rewards here after competition ends if we still have rewards to collect.
                if (!manager.State.CollectedCheckpointRewards)
                {
                    this.rewardVH.UpdateForCollection(manager.ClientClanScore, rewardGroupVOs);
                }
                else
                {
                    // With checkpoint rewards already collected, the reward content object is
                    // deactivated instead of being redrawn.
                    this.rewardVH.gameObject.SetActive(false);
                }
            }
            else
            {
                // Before the end, the same cached groups are drawn as a preview against the
                // current clan score.
                this.rewardVH.UpdateForPreview(manager.ClientClanScore, rewardGroupVOs);
            }
        }

        #endregion Methods
    }
}
