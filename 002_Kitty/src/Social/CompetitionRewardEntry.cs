/*
 * Holds one reward entry's id for the press event. Both update methods record the entry's Guid and
 * activate the object, and Hide deactivates it. A press broadcasts the event so that some other
 * handler can act on the reward.
 */
using Core;
using Kitty.Social.Competitions;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// One reward of a checkpoint group; a press dispatches "CLAN_COMP_REWARD_ENTRY_PRESSED" with
    /// this entry.
    /// </summary>
    public class CompetitionRewardEntry : MonoBehaviour
    {
        public string EntryVOGuid { get; private set; }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void UpdateForPreview(RewardEntryVO entryVO)
        {
            EntryVOGuid = entryVO.Guid;
            gameObject.SetActive(true);
        }

        public void UpdateForCollection(RewardEntryVO entryVO, bool unlocked, bool collectable, bool highlight)
        {
            EntryVOGuid = entryVO.Guid;
            gameObject.SetActive(true);
        }

        public void OnPressed()
        {
            // The entry itself is the event data, so a handler reads its EntryVOGuid to tell which
            // reward was pressed.
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_REWARD_ENTRY_PRESSED", this);
        }
    }
}
