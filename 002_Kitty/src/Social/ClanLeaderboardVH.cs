/*
 * Reuses row objects across updates: rows only grow, extra rows are hidden, and each visible row
 * shows the entry at its index with that index as rank, so the order is the order of the entries
 * passed in.
 */
using System.Collections.Generic;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The own clan's leaderboard panel ("SocialCompetition_MyClubsPanel"): the league's name and one row per member,
    /// cloned from the hidden template, best first.
    /// </summary>
    public class ClanLeaderboardVH : MonoBehaviour
    {
        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        private TextMeshPro leagueLabel;

        [SerializeField]
        private ClanLeaderboardEntry entryTemplate;

        private readonly List<ClanLeaderboardEntry> rows = new List<ClanLeaderboardEntry>();

        public IList<ClanLeaderboardEntry> Rows
        {
            get { return rows; }
        }

        public void UpdateView(List<LeaderboardEntryVO> entries, LeagueDef league)
        {
            leagueLabel.text = LocalizationUtils.Get(league.LeagueNameId);
            // The template stays hidden, so clones start inactive until the loop shows them.
            entryTemplate.gameObject.SetActive(false);
            // Runs to the larger count. For example, with 3 rows and 5 entries two clones are
            // added; a later call with 2 entries hides rows 2 to 4.
            for (int i = 0; i < Mathf.Max(entries.Count, rows.Count); i++)
            {
                if (i >= rows.Count)
                {
                    ClanLeaderboardEntry row = Instantiate(entryTemplate);
                    // Clones sit beside the template under the same parent.
                    row.transform.SetParent(entryTemplate.transform.parent, false);
                    rows.Add(row);
                }
                rows[i].gameObject.SetActive(i < entries.Count);
                if (i < entries.Count)
                {
                    rows[i].UpdateView(i, entries[i]);
                }
            }
        }
    }
}
