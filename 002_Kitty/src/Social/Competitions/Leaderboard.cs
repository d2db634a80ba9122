using Kitty.Social.Contacts;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// The global ranking of clans, top first.
    /// </summary>
    public class Leaderboard
    {
        public LeaderboardEntry[] Entries;
    }

    public class LeaderboardEntry
    {
        public class Score
        {
            public int Points;
        }

        public string ClanId;
        public Score Points;
    }

    /// <summary>
    /// One member of the player's clan on the clan leaderboard tab.
    /// </summary>
    public class LeaderboardEntryVO
    {
        public Contact playerContact;
        public int points;
    }
}
