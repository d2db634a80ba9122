/*
 * Shows one global leaderboard row for a clan and reports when it is viewed. UpdateView resolves
 * the entry's clan through ClientClanManager and fills the name, rank, score and badge. It hides
 * the row when the entry is null or the clan is not resolved. OnView broadcasts the stored clan
 * id.
 */
using Core;
using Core.Assets;
using Core.AssetManager;
using Core.GameEvent;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Social
{
    public class GlobalLeaderboardEntry : MonoBehaviour
    {
        #region Inspector

        [SerializeField]
        private TMPro.TextMeshPro nameLabel;
        [SerializeField]
        private TMPro.TextMeshPro rankLabel;
        [SerializeField]
        private TMPro.TextMeshPro scoreLabel;

        [SerializeField]
        private ClanBadgeRenderer badgeRenderer;

        #endregion Inspector

        /// <summary>
        /// Set only while the row shows a resolved clan; otherwise null, so OnView then sends null.
        /// </summary>
        private string clanId;

        /// <summary>
        /// rankIndex is zero-based and shown one higher; index 0 is labelled "1". The row is
        /// activated before the clan check and deactivated again if the clan is missing.
        /// </summary>
        public void UpdateView(int rankIndex, LeaderboardEntry entry)
        {
            clanId = null;

            if (entry != null)
            {
                ClanProxy clanProxy = ClientClanManager.GetClanProxy(entry.ClanId);
                gameObject.SetActive(true);

                if (clanProxy.Clan != null)
                {
                    this.clanId = entry.ClanId;
                    nameLabel.text = clanProxy.Clan.displayName;
                    rankLabel.text = (rankIndex + 1).ToString();
                    scoreLabel.text = entry.Points.Points.ToString();
                    badgeRenderer.ClanProxy = clanProxy;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sends CLAN_COMP_LEADERBOARD_VIEW_PRESSED with the id captured by the last UpdateView.
        /// </summary>
        public void OnView()
        {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEADERBOARD_VIEW_PRESSED", clanId);
        }
    }
}
