/*
 * Draws one clan from a search reply and routes a tap back to the hub that made it. Init stores
 * the hub and the proxy and fills the labels and the badge from the proxy's Clan. OnClicked then
 * hands that same proxy to ClanVH.ShowClanInfo.
 */
using System.Collections.Generic;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// One found clan in the search list (asset "ClanSearchItem"): badge, name and member count; a tap shows
    /// the clan's details.
    /// </summary>
    public class ClanSearchItem : MonoBehaviour
    {
        public const string ASSET_ID = "ClanSearchItem";

        [SerializeField]
        private ClanBadgeRenderer badgeRenderer;

        [SerializeField]
        private TextMeshPro nameLabel;

        [SerializeField]
        private TextMeshPro memberCountLabel;

        private ClanVH clanVH;

        public ClanProxy ClanProxy { get; private set; }

        public void Init(ClanVH clanVH, ClanProxy clanProxy)
        {
            this.clanVH = clanVH;
            ClanProxy = clanProxy;
            nameLabel.text = clanProxy.Clan.displayName;
            // Fills the localized text with the current player count against the configured cap.
            // For example, 12 players and a MaxMemberCount of 30 set {N} to 12 and {M} to 30.
            memberCountLabel.text = LocalizationUtils.Get("clan-member-n-of-m", new Dictionary<string, string> { { "{N}", clanProxy.Clan.players.Count.ToString() }, { "{M}", ClanDataManager.ClanSettings.MaxMemberCount.ToString() } });
            badgeRenderer.ClanProxy = clanProxy;
        }

        public void OnClicked()
        {
            clanVH.ShowClanInfo(ClanProxy);
        }
    }
}
