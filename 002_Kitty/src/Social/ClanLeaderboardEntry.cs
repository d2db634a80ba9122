/*
 * Displays one leaderboard row and keeps the entry it shows in Entry for later lookups.
 */
using Kitty.Social.Competitions;
using Kitty.Social.UI;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// One member's row of the own clan's leaderboard: rank, contact card and points.
    /// </summary>
    public class ClanLeaderboardEntry : MonoBehaviour
    {
        [SerializeField]
        private TextMeshPro rankLabel;

        [SerializeField]
        private TextMeshPro pointsLabel;

        [SerializeField]
        private ContactRenderer contactRenderer;

        public LeaderboardEntryVO Entry { get; private set; }

        public void UpdateView(int rankIndex, LeaderboardEntryVO entry)
        {
            Entry = entry;
            // rankIndex is zero-based: index 0 shows rank 1.
            rankLabel.text = (rankIndex + 1).ToString();
            pointsLabel.text = entry.points.ToString();
            contactRenderer.Contact = entry.playerContact;
        }
    }
}
