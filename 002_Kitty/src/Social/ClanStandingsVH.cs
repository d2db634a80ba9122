/*
 * Redraws the competition standings from data a controller passes in on each call. The panel keeps
 * no competition state of its own, only its cloned leaderboard rows, which persist between calls.
 * Checkpoint markers are placed on a shared pixel scale. The reward slots and rows are filled by
 * index, and unused checkpoint markers and reward slots are hidden. The claim and dismiss buttons
 * do not act directly: they broadcast global events that the tab's controller handles.
 */
using System.Collections.Generic;
using System.Linq;
using Kitty.Social.Competitions;
using Kitty.UI;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The standings panel ("SocialCompetition_CompetitionPanel"): its header (title 0 while the competition runs, 1
    /// once it has ended), the group's clans ranked by score, one row each cloned from the hidden template, a marker
    /// per reward checkpoint along the bar (which spans up to the highest), the league's rewards, and over them the
    /// league result (the clan's final place, claim and dismiss).
    /// </summary>
    public class ClanStandingsVH : MonoBehaviour
    {
        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        private GlobalLeaderboardEntry entryTemplate;

        [SerializeField]
        private StandingsHeaderVH header;

        [SerializeField]
        private UIWidget checkpointBar;

        [SerializeField]
        private StandingsCheckpointVH[] checkpoints;

        [SerializeField]
        private LeagueRewardVH[] leagueRewards;

        [SerializeField]
        private GameObject leagueResultGO;

        [SerializeField]
        private TextMeshPro leagueResultRankLabel;

        private readonly List<GlobalLeaderboardEntry> rows = new List<GlobalLeaderboardEntry>();

        public IList<GlobalLeaderboardEntry> Rows
        {
            get { return rows; }
        }

        public void UpdateView(List<LeaderboardEntry> standings, bool showLeagueResult, int rank, bool ended, RewardGroupVO[] groups, LootEntry[] rewards)
        {
            header.Index = ended ? 1 : 0;
            // Scales scores to bar pixels so that the highest required score lands at the end of
            // the bar. For example, a 600-pixel bar with checkpoints at 100, 250 and 500 gives 1.2
            // pixels per point, placing them at 120, 300 and 600. With no groups the scale is 0,
            // and the loop below hides every marker anyway.
            float pixelPerPoint = groups.Length == 0 ? 0f : checkpointBar.width / (float)groups.Max(g => g.requiredScore);
            // There is a fixed number of marker objects. Groups beyond that count get no marker,
            // and markers beyond the group count are hidden.
            for (int i = 0; i < checkpoints.Length; i++)
            {
                if (i < groups.Length)
                {
                    checkpoints[i].gameObject.SetActive(true);
                    checkpoints[i].UpdateView(groups[i].requiredScore, pixelPerPoint);
                }
                else
                {
                    checkpoints[i].Hide();
                }
            }
            // Rewards are matched to slots by index. A slot with no reward is deactivated.
            for (int i = 0; i < leagueRewards.Length; i++)
            {
                if (i < rewards.Length)
                {
                    leagueRewards[i].UpdateView(rewards[i]);
                }
                else
                {
                    leagueRewards[i].gameObject.SetActive(false);
                }
            }
            leagueResultGO.SetActive(showLeagueResult);
            // The rank is set even while the result overlay is hidden, so the label is current
            // whenever showLeagueResult turns true.
            leagueResultRankLabel.text = "#" + rank;
            // The template only serves as a clone source and never shows as a row itself.
            entryTemplate.gameObject.SetActive(false);
            // Rows are reused across calls and only ever grow. Looping to the larger count updates
            // every existing row. Rows past the end of the standings get null: for example, 5 rows
            // and 3 clans updates rows 3 and 4 with null.
            for (int i = 0; i < Mathf.Max(standings.Count, rows.Count); i++)
            {
                if (i >= rows.Count)
                {
                    GlobalLeaderboardEntry row = Instantiate(entryTemplate);
                    // Passing false keeps the clone's local layout instead of its world position,
                    // so it sits in the template's list the same way the template does.
                    row.transform.SetParent(entryTemplate.transform.parent, false);
                    rows.Add(row);
                }
                // The row's index doubles as its place in the ranking, so the order of the
                // standings list decides the displayed positions.
                rows[i].UpdateView(i, i < standings.Count ? standings[i] : null);
            }
        }

        public void OnClaimLeagueBonusPressed()
        {
            // The button only broadcasts. The standings controller subscribes to this event while
            // its tab is shown and performs the claim itself.
            Core.GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED");
        }

        public void OnDismissLeagueResultPressed()
        {
            Core.GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED");
        }
    }
}
