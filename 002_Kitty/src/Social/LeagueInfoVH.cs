/*
 * Displays one league's name, icon and whether it is the player's current league. UpdateView
 * records the league id, sets the label and icon, and switches a state controller between On and
 * Off. It attaches the client's clan proxy to the badge renderer only for the current league. The
 * more-info button raises a global event that passes this view, so handlers can read LeagueId and
 * ToolTipPosition.
 */
using UnityEngine;
using Core;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Social.Competitions;
using Kitty.Social.Clans;
using Kitty.Utils;

namespace Kitty.Social {
    public class LeagueInfoVH : MonoBehaviour
    {
        private const string ON = "On";
        private const string OFF = "Off";

        [SerializeField]
        TMPro.TextMeshPro leagueNameLabel;

        [SerializeField]
        UIAsyncTexture leagueIcon;

        [SerializeField]
        UIStateController currentLeagueSC;

        [SerializeField]
        ClanBadgeRenderer badgeRenderer;

        [SerializeField]
        VelvoVikUIButton leagueInfoButton;

        public string LeagueId {
            get;
            private set;
        }

        /// <summary>
        /// World position of the info button, usable for placing a tooltip next to it.
        /// </summary>
        public Vector3 ToolTipPosition {
            get {
                return leagueInfoButton.transform.position;
            }
        }

        public void UpdateView(LeagueDef leagueDef, bool currentLeague) {
            LeagueId = leagueDef.LeagueId;
            leagueNameLabel.text = LocalizationUtils.Get(leagueDef.LeagueNameId);
            leagueIcon.SetTextureAssetId(leagueDef.LeagueIconId);

            if(currentLeague) {
                badgeRenderer.ClanProxy = Kitty.Social.Clans.ClientClanManager.ClientClanProxy();
                currentLeagueSC.ChangeState(LeagueInfoVH.ON);
            } else {
                currentLeagueSC.ChangeState(LeagueInfoVH.OFF);
                // Clearing the proxy keeps a reused view from still showing the clan badge for a
                // league that is no longer current.
                badgeRenderer.ClanProxy = null;
            }
        }

        public void OnMoreInfoPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_LEAGUE_INFO_PRESSED", this);
        }
    }
}
