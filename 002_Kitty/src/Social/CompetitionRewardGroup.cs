/*
 * Renders one reward group as a header plus a row of entry views. When the group is unlocked the
 * header shows the required score; otherwise it shows a league name and icon. The two public
 * update methods set the checkmark and highlight states, then hand a per-entry callback to
 * UpdateView_Internal. That shared method fills a pool of entry views cloned from an inactive
 * template. The pool in `entries` survives between updates, so later calls reuse, add or hide
 * views instead of destroying them.
 */
using Core;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Achievements;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Social
{
    public class CompetitionRewardGroup : MonoBehaviour
    {
        /// <summary>
        /// Header states for headerSC; the `unlocked` flag picks points or league, and `showNose`
        /// picks the variant with or without the nose.
        /// </summary>
        private const string LEAGUE_NAME = "LeagueName";
        private const string POINTS_VIEW = "PointsView";
        private const string POINTS_NO_NOSE = "PointsNoNose";
        private const string LEAGUE_NO_NOSE = "LeagueNoNose";
        private const string LEAGUE_NAME_ONLY = "LeagueNameOnly";

        private const string HIGHLIGHT_ON = "HighlightOn";
        private const string HIGHLIGHT_OFF = "HighlightOff";

        /// <summary>
        /// Public, unlike the other state names; UpdateForCollection sets it on the checkmark,
        /// while preview mode uses COMPLETE or INCOMPLETE.
        /// </summary>
        public const string CHECKMARK_OFF = "CheckmarkOff";
        private const string COMPLETE = "Complete";
        private const string INCOMPLETE = "Incomplete";

        #region Inspector

        [SerializeField]
        private UIStateController headerSC = null;
        [SerializeField]
        private UIStateController bodySC = null;

        [SerializeField]
        private TMPro.TextMeshPro requiredPointsLabel = null;

        [SerializeField]
        private TMPro.TextMeshPro leagueNameLabel = null;
        [SerializeField]
        private UIAsyncTexture leagueIcon = null;

        [SerializeField]
        private UILayout rewardLayout = null;
        /// <summary>
        /// Kept inactive and used only as the source for clones, so it never shows up as a row of
        /// its own.
        /// </summary>
        [SerializeField]
        private CompetitionRewardEntry entryTemplate = null;

        [SerializeField]
        private UIStateController checkmarkCircle;

        #endregion Inspector

        /// <summary>
        /// Pool of cloned entry views; slot i shows groupVO.entries[i]. The list never shrinks, and
        /// slots past the current entry count are hidden rather than removed.
        /// </summary>
        private List<CompetitionRewardEntry> entries = new List<CompetitionRewardEntry>();

        private void OnDestroy()
        {
            entries.Clear();
        }

        /// <summary>
        /// Checks activeSelf first so a group that is already hidden is not deactivated again.
        /// </summary>
        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The caller's `UpdateEntry` fills each entry, so this method only manages the header and
        /// pool size. Because the template is deactivated before cloning, new clones copy that
        /// inactive state.
        /// </summary>
        private void UpdateView_Internal(RewardGroupVO groupVO, Action<CompetitionRewardEntry, RewardEntryVO> UpdateEntry, bool showNose)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (entryTemplate.gameObject.activeSelf)
            {
                entryTemplate.gameObject.SetActive(false);
            }

            // Example: an unlocked group with requiredScore 500 and showNose true switches to
            // POINTS_VIEW and labels "500". A locked group instead shows the league def found
            // under unlockedLeagueId.
            if (groupVO.unlocked)
            {
                headerSC.ChangeState(showNose ? POINTS_VIEW : POINTS_NO_NOSE);
                requiredPointsLabel.text = groupVO.requiredScore.ToString();
            }
            else
            {
                headerSC.ChangeState(showNose ? LEAGUE_NAME : LEAGUE_NO_NOSE);
                LeagueDef leagueDef = ClanDataManager.LeagueDefs[groupVO.unlockedLeagueId];
                leagueNameLabel.text = LocalizationUtils.Get(leagueDef.LeagueNameId);
                leagueIcon.TextureAssetId = leagueDef.LeagueIconId;
            }

            // Example: with 3 pooled views and 5 entries, two clones are added and all five are
            // updated. With 2 entries, views 2 and up are hidden by the loop below.
            for (int i = 0; i < groupVO.entries.Length; ++i)
            {
                // Instantiate or modify the existing list of entries
                if (i >= entries.Count)
                {
                    GameObject entryInstance = GameObject.Instantiate(entryTemplate.gameObject);
                    // Passing false keeps the template's local position, rotation and scale, so
                    // each clone sits under rewardLayout the way the template sat under its own
                    // parent.
                    entryInstance.transform.SetParent(rewardLayout.transform, false);
                    entries.Add(entryInstance.GetComponent<CompetitionRewardEntry>());
                }
                UpdateEntry(entries[i], groupVO.entries[i]);
            }

            // DeActivate the remaining GameObjects
            for (int i = groupVO.entries.Length; i < entries.Count; ++i)
            {
                // Surplus views are only hidden so a later group with more entries can reuse them.
                entries[i].Hide();
            }
        }

        /// <summary>
        /// Preview mode: no highlight, nose shown, and the checkmark is COMPLETE once currentScore
        /// reaches requiredScore (300 against 450 is complete, and so is 450 against 450).
        /// </summary>
        public void UpdateForPreview(int currentScore, RewardGroupVO groupVO)
        {
            bodySC.ChangeState(HIGHLIGHT_OFF);
            UpdateView_Internal(groupVO, (CompetitionRewardEntry entryUI, RewardEntryVO entryVO) =>
            {
                entryUI.UpdateForPreview(entryVO);
            }, true);
            if (groupVO.requiredScore <= currentScore)
            {
                checkmarkCircle.ChangeState(COMPLETE);
            }
            else
            {
                checkmarkCircle.ChangeState(INCOMPLETE);
            }
        }

        /// <summary>
        /// Collection mode: the checkmark is turned off, the highlight follows `highlight`, the
        /// nose is hidden, and all three flags go unchanged to each entry.
        /// </summary>
        public void UpdateForCollection(RewardGroupVO groupVO, bool unlocked, bool collectable, bool highlight)
        {
            checkmarkCircle.ChangeState(CHECKMARK_OFF);
            if (highlight)
            {
                bodySC.ChangeState(HIGHLIGHT_ON);
            }
            else
            {
                bodySC.ChangeState(HIGHLIGHT_OFF);
            }
            UpdateView_Internal(groupVO, (CompetitionRewardEntry entryUI, RewardEntryVO entryVO) =>
            {
                entryUI.UpdateForCollection(entryVO, unlocked, collectable, highlight);
            }, false);
        }

    }
}
