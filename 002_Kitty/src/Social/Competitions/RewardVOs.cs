using System.Linq;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// A checkpoint of the rewards tab: reached at requiredScore, unlocked or opened by a league;
    /// the player picks one entry.
    /// </summary>
    public class RewardGroupVO
    {
        public bool unlocked;
        public int requiredScore;
        public string unlockedLeagueId;
        public RewardEntryVO[] entries;

        public RewardEntryVO SelectedEntry { get; private set; }

        public bool EntrySelected
        {
            get { return SelectedEntry != null; }
        }

        public void SelectEntry(string guid)
        {
            SelectedEntry = entries.FirstOrDefault(x => x.Guid == guid);
        }
    }

    public class RewardEntryVO
    {
        public string Guid;
        public string DisplayNameId;
        public string DescriptionId;
        public LootEntry Reward;
    }

    /// <summary>
    /// An item and an amount.
    /// </summary>
    public class LootEntry
    {
        public string Id;
        public int Amount;
    }
}
