/*
 * Drives the competition rewards panel in two modes. Preview shows a progress bar with a cyclist
 * marker placed at the last unlocked group the score has reached. Collection counts reached groups
 * and selected entries, chooses between the selection prompt and the claim button, and passes
 * unlocked, collectable and highlight flags to each group. Both modes first call
 * CreateRequiredRewardGroups to size a pool of group views cloned under uiLayout. They then
 * reposition the layout and reset the scroll view. The leaderboard and claim buttons only dispatch
 * global events with no data.
 */
using Core;
using Core.GameEvent;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Social
{
    public class CompetitionRewardsVH : MonoBehaviour
    {
        /// <summary>
        /// CompetitionVH loads and instantiates the panel under this id.
        /// </summary>
        public const string ASSET_ID = "SocialCompetition_RewardsPanel";

        /// <summary>
        /// The claim text fills a "{N}" placeholder; the selected text takes two positional values,
        /// selected count then reached count.
        /// </summary>
        private const string CLAIM_N_REWARDS_LOC_ID = "clan-comp-rewards-claim-n";
        private const string REWARDS_SELECTED_LOC_ID = "clan-comp-rewards-selected-n-of-m";

        /// <summary>
        /// States for rewardSC: PROGRESS_BAR in preview, and SELECT_REWARDS or BUTTON_ACTIVE in
        /// collection.
        /// </summary>
        private const string BUTTON_ACTIVE = "ButtonActive";
        private const string SELECT_REWARDS = "SelectRewards";
        private const string PROGRESS_BAR = "ProgressBar";

        private const string ON = "On";
        private const string OFF = "Off";

        #region InpsectorProperties

        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        private UIStateController rewardSC = null;

        [SerializeField]
        private UIScrollView scrollView = null;
        [SerializeField]
        private UILayout uiLayout = null;

        [SerializeField]
        private CompetitionRewardGroup rewardGroupTemplate = null;

        [Header("Header")]
        [SerializeField]
        private UIWidget backgroundWidget = null;

        [SerializeField]
        private UIStateController cyclistUC;
        /// <summary>
        /// Added to the cyclist's computed x position after it is lined up with the reached group.
        /// </summary>
        [SerializeField]
        private float cyclistOffset;
        [SerializeField]
        private TMPro.TextMeshPro scoreLabel;

        [Header("Reward Selection")]
        [SerializeField]
        private TMPro.TextMeshPro selectionHeaderLabel = null;
        [SerializeField]
        private TMPro.TextMeshPro numSelectedLabel = null;

        #endregion InpsectorProperties

        /// <summary>
        /// Pooled group views, aligned by index with the rewardGroupVOs array of the latest update;
        /// the pool only grows.
        /// </summary>
        private List<CompetitionRewardGroup> rewardGroups = new List<CompetitionRewardGroup>();

        private void OnDestroy()
        {
            rewardGroups.Clear();
        }

        public void UpdateForPreview(int currentScore, RewardGroupVO[] rewardGroupVOs)
        {
            rewardSC.ChangeState(PROGRESS_BAR);
            CreateRequiredRewardGroups(rewardGroupVOs.Length);

            // Ends as the last index that is both unlocked and reached, or -1 if there is none.
            // Example: with all groups unlocked, scores 100/200/300 and currentScore 250, the
            // result is 1.
            int cyclistIndex = -1;
            // Reset the view for each entry
            for (int i = 0; i < rewardGroupVOs.Length; ++i)
            {
                rewardGroups[i].UpdateForPreview(currentScore, rewardGroupVOs[i]);
                if (rewardGroupVOs[i].unlocked && rewardGroupVOs[i].requiredScore <= currentScore)
                {
                    cyclistIndex = i;
                }
            }

            // The layout is reset after groups change so positions reflect the new count; the
            // cyclist's place and the background width are read after Reposition.
            uiLayout.Reposition();
            cyclistUC.ChangeState(cyclistIndex != -1 ? ON : OFF);
            if (cyclistIndex > -1)
            {
                // The group's world position is taken into the cyclist's own space with
                // InverseTransformPoint. Only x is kept, plus cyclistOffset, and y and z are set
                // to zero.
                Vector3 newPosition = Vector3.zero;
                newPosition.x = cyclistUC.transform.InverseTransformPoint(rewardGroups[cyclistIndex].transform.position).x + cyclistOffset;
                cyclistUC.transform.localPosition = newPosition;
            }

            scrollView.ResetPosition();
            scoreLabel.text = currentScore.ToString();
            backgroundWidget.width = uiLayout.GetComponent<UIWidget>().width;
        }

        public void UpdateForCollection(int currentScore, RewardGroupVO[] rewardGroupVOs)
        {
            // Only groups that are both unlocked and reached are counted, and selections are
            // counted among those groups only.
            int unlockedGroupCount = 0;
            int selectedEntryCount = 0;
            foreach (RewardGroupVO groupVO in rewardGroupVOs)
            {
                if (groupVO.unlocked && (groupVO.requiredScore <= currentScore))
                {
                    unlockedGroupCount++;
                    if (groupVO.EntrySelected)
                    {
                        selectedEntryCount++;
                    }
                }
            }
            // Example: 3 reached and 1 selected leaves selection open (SELECT_REWARDS); 3 and 3
            // shows BUTTON_ACTIVE. With none reached, both counts are 0, which also gives
            // BUTTON_ACTIVE.
            bool rewardsStilSelectable = (unlockedGroupCount != selectedEntryCount);
            rewardSC.ChangeState(rewardsStilSelectable ? SELECT_REWARDS : BUTTON_ACTIVE);
            CreateRequiredRewardGroups(rewardGroupVOs.Length);

            // Find the index after the last selected entry, the rewards below it are the ones the user has already selected
            int lastSelectedIndex = 0;
            // Example: selections at indexes 0 and 1 give 2; with no selection the value stays 0.
            for (int i = 0; i < rewardGroupVOs.Length; ++i)
            {
                if (rewardGroupVOs[i].EntrySelected)
                {
                    lastSelectedIndex = i + 1;
                }
            }

            for (int i = 0; i < rewardGroupVOs.Length; ++i)
            {
                // The first unlockedGroupCount positions count as unlocked, and groups up to
                // lastSelectedIndex as collectable. Only lastSelectedIndex is highlighted, and
                // only if it is unlocked. Example: 3 reached with picks at 0 and 1 makes groups
                // 0–2 unlocked and collectable, with group 2 highlighted.
                rewardGroups[i].UpdateForCollection(rewardGroupVOs[i], i < unlockedGroupCount, i <= lastSelectedIndex, i == lastSelectedIndex && i < unlockedGroupCount);
            }
            uiLayout.Reposition();
            scrollView.ResetPosition();
            selectionHeaderLabel.text = LocalizationUtils.Get(CLAIM_N_REWARDS_LOC_ID, new Dictionary<string, string>() { { "{N}", unlockedGroupCount.ToString() } });
            numSelectedLabel.text = LocalizationUtils.Get(REWARDS_SELECTED_LOC_ID, selectedEntryCount.ToString(), unlockedGroupCount.ToString());
            // The cyclist marker belongs to preview mode only.
            cyclistUC.ChangeState(OFF);
        }

        /// <summary>
        /// Grows the pool to `amount` and hides surplus groups, without destroying any. Groups that
        /// stay in use are not reactivated here; their own UpdateView_Internal activates them.
        /// </summary>
        private void CreateRequiredRewardGroups(int amount)
        {
            if (rewardGroupTemplate.gameObject.activeSelf)
            {
                rewardGroupTemplate.gameObject.SetActive(false);
            }

            // Instantiate the remaining instance
            for (int i = rewardGroups.Count; i < amount; ++i)
            {
                if (i >= rewardGroups.Count)
                {
                    GameObject groupInstance = GameObject.Instantiate(rewardGroupTemplate.gameObject);
                    groupInstance.transform.SetParent(uiLayout.transform, false);
                    rewardGroups.Add(groupInstance.GetComponent<CompetitionRewardGroup>());
                }
            }

            // DeActivate the remaining GameObjects
            if (rewardGroups.Count > amount)
            {
                for (int i = amount; i < rewardGroups.Count; ++i)
                {
                    rewardGroups[i].Hide();
                }
            }
        }

        /// <summary>
        /// Button handlers; they only broadcast global events with null data, and do nothing else
        /// here.
        /// </summary>
        public void OnGlobalLeaderboardPressed()
        {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_OPEN_LEADERBOARD_PRESSED", null);
        }

        public void OnClaimPressed()
        {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_REWARD_CLAIM_PRESSED", null);
        }
    }
}
