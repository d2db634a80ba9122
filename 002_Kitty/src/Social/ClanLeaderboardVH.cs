using System.Collections.Generic;
using Kitty.Social.Competitions;
using Kitty.UI;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The own clan's leaderboard panel ("SocialCompetition_MyClubsPanel"), one row per member.
    /// </summary>
    public class ClanLeaderboardVH : MonoBehaviour
    {
        [SerializeField]
        public MenuTransition menuTransition;

        public void UpdateView(List<LeaderboardEntryVO> entries, LeagueDef league)
        {
        }
    }
}
