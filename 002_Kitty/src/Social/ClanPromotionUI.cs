/*
 * Holds the member and clan given to Show and sends one clan request per button. Success hides the
 * window and has the ClanVH reload its member list; failure leaves the window open and shows the
 * error through ClanContentVH.
 */
using System.Collections.Generic;
using gs;
using gs.clan;
using gs.data;
using Kitty.Social.Contacts;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// Manage one member (asset "ClanPromotionUI"): promote or demote a rank step, or remove from the clan.
    /// Each answer refreshes the member list; a refusal shows the clan error.
    /// </summary>
    public class ClanPromotionUI : MonoBehaviour
    {
        public const string ASSET_ID = "ClanPromotionUI";

        private ClanVH clanVH;
        private Contact contact;
        private gs.clan.Clan clan;

        public void Show(ClanVH clanVH, Contact contact, gs.clan.Clan clan)
        {
            this.clanVH = clanVH;
            this.contact = contact;
            this.clan = clan;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClosePressed()
        {
            Hide();
        }

        public void OnPromotePressed()
        {
            // Promoting asks for the rank value one below the member's current one, demoting for
            // one above.
            clan.promote(contact.UserId, MemberRank - 1, Done, Failed);
        }

        public void OnDemotePressed()
        {
            clan.demote(contact.UserId, MemberRank + 1, Done, Failed);
        }

        public void OnKickPressed()
        {
            clan.kick(contact.UserId, Done, Failed);
        }

        private Rank MemberRank
        {
            // A member entry without a rank counts as Recruit.
            get { return Data.Opt(clan.players[contact.UserId], "rank", Rank.Recruit); }
        }

        private void Done(IDictionary<string, object> reply)
        {
            Hide();
            clanVH.ShowMembers();
        }

        private void Failed(APIError error)
        {
            ClanContentVH.ShowClanError(error);
        }
    }
}
