using System.Collections.Generic;
using Kitty.Social.Competitions;
using Kitty.UI;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The standings panel ("SocialCompetition_CompetitionPanel"): the group's clans ranked by score, one row each
    /// cloned from the hidden template, and over them the league result (the clan's final place, claim and dismiss).
    /// </summary>
    public class ClanStandingsVH : MonoBehaviour
    {
        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        private GlobalLeaderboardEntry entryTemplate;

        [SerializeField]
        private GameObject leagueResultGO;

        [SerializeField]
        private TextMeshPro leagueResultRankLabel;

        private readonly List<GlobalLeaderboardEntry> rows = new List<GlobalLeaderboardEntry>();

        public IList<GlobalLeaderboardEntry> Rows
        {
            get { return rows; }
        }

        public void UpdateView(List<LeaderboardEntry> standings, bool showLeagueResult, int rank)
        {
            leagueResultGO.SetActive(showLeagueResult);
            leagueResultRankLabel.text = "#" + rank;
            entryTemplate.gameObject.SetActive(false);
            for (int i = 0; i < Mathf.Max(standings.Count, rows.Count); i++)
            {
                if (i >= rows.Count)
                {
                    GlobalLeaderboardEntry row = Instantiate(entryTemplate);
                    row.transform.SetParent(entryTemplate.transform.parent, false);
                    rows.Add(row);
                }
                rows[i].UpdateView(i, i < standings.Count ? standings[i] : null);
            }
        }

        public void OnClaimLeagueBonusPressed()
        {
            Core.GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED");
        }

        public void OnDismissLeagueResultPressed()
        {
            Core.GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED");
        }
    }
}
