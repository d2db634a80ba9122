/*
 * Fills the league badge panel by sorting the league definitions and pushing each one into the
 * next LeagueInfoVH slot, flagging the league that matches the client's league. The leaderboard
 * button only raises a global event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Kitty.UI;
using Kitty.Social.Competitions;
using Kitty.Managers;
using Kitty.Audio;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.Utils;

namespace Kitty.Social {

    public class LeagueContentVH : MonoBehaviour
    {
        public const string ASSET_ID = "SocialCompetition_BadgesPanel";

        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        LeagueInfoVH[] leagueInfo;

        [SerializeField]
        VelvoVikUIButton leaderboardButton;

        public void UpdateView(Dictionary<string, LeagueDef> leagues, string clientLeagueId){
            // Keys are ordered by their last character alone, compared as chars, so 'x3', 'y1',
            // 'z2' come out as y1, z2, x3.
            int index = 0;
            /* Last character of leagueId is the index for a League */
            IEnumerable<string> leagueKeys = leagues.Keys.OrderBy(x => x[x.Length-1]);
            foreach(string key in leagueKeys) {
                // Leagues beyond the number of slots are skipped, and slots beyond the number of
                // leagues keep their previous content.
                if(index >= leagueInfo.Length) {
                    break;
                }
                leagueInfo[index].UpdateView(leagues[key], key == clientLeagueId);
                index++;
            }
        }

        public void OnGlobalLeaderboardPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_OPEN_LEADERBOARD_PRESSED");
        }
    }
}
