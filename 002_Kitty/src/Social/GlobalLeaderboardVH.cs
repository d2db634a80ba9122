/*
 * Shows the global leaderboard popup as ten rows cloned from a hidden template. Show registers the
 * panel and activates it on first display, then grows the pooled row list to NUM_ENTRIES. It fills
 * each row from the leaderboard and repositions the layout. Hide, which OnDismiss calls,
 * unregisters the panel and deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;
using Kitty.Social.Competitions;

namespace Kitty.Social {
    public class GlobalLeaderboardVH : MonoBehaviour
    {
        public const string ASSET_ID = "SocialCompetition_GlobalLeaderboardPopup";
        public const int NUM_ENTRIES = 10;

        [SerializeField]
        UIScrollView scrollView;

        [SerializeField]
        UILayout layout;

        [SerializeField]
        GlobalLeaderboardEntry entryTemplate;

        /// <summary>
        /// Pool of cloned rows kept between Show calls, so each row is created once and then
        /// reused.
        /// </summary>
        List<GlobalLeaderboardEntry> entries = new List<GlobalLeaderboardEntry>();

        void OnDestroy() {
            entries.Clear();
        }
        public void Show(Leaderboard leaderboard){
            // Panel registration is tied to becoming visible, so calling Show again while the
            // popup is open does not add the panel twice.
            if(!gameObject.activeSelf){
                Kitty.Managers.PanelManager.AddPanel(GetComponent<UIPanel>());
                gameObject.SetActive(true);
            }

            // The template itself stays hidden and only its clones are displayed.
            entryTemplate.gameObject.SetActive(false);

            /* Always show 10 entries */
            for(int i=0; i<NUM_ENTRIES; i++){
                /* Create a new entry */
                if(i >= entries.Count){
                    GlobalLeaderboardEntry newEntry = Instantiate(entryTemplate).GetComponent<GlobalLeaderboardEntry>();
                    // Clones go under the template's parent so the layout arranges them together;
                    // passing false keeps their local transform values.
                    newEntry.transform.SetParent(entryTemplate.transform.parent, false);
                    entries.Add(newEntry);
                }

                // Slots past the end of the leaderboard receive null, so with 4 entries rows 4 to
                // 9 are updated with null.
                LeaderboardEntry entry = (i >= leaderboard.Entries.Length) ? null : leaderboard.Entries[i];
                entries[i].UpdateView(i, entry);
            }
            layout.Reposition();
        }

        public void Hide(){
            if(gameObject.activeSelf){
                Kitty.Managers.PanelManager.RemovePanel(GetComponent<UIPanel>());
                gameObject.SetActive(false);
            }
        }

        public void OnDismiss(){
            Hide();
        }
    }
}
