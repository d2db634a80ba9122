/*
 * One row in the clan member list. Init stores the owning ClanVH, the contact and the clan, sets
 * the mask depth and calls UpdateView. UpdateView looks up the member's role and hides the row
 * when there is none. Otherwise it chooses a button layout: none for the local player, visit and
 * manage for players the local player may manage, and visit only for everyone else, with visit
 * also gated by SocialGate. The button handlers forward to ClanVH, and Dispose clears all
 * references.
 */
using Kitty.DataModel;
using Kitty.DataModel.Clans;
using Kitty.DataModel.Differ;
using Kitty.DataModel.Parser;
using Kitty.Managers;
using Kitty.Social.Chat;
using Kitty.Social.Contacts;
using Kitty.Social.Properties;
using Kitty.Social.UI;
using Kitty.UI;
using Kitty.UI.Popup;
using Kitty.UI.Panel;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Social
{
    public class ClanMemberItem : MonoBehaviour
    {
        public const string ASSET_ID = "ClanMemberInsert";

        /// <summary>
        /// Chooses which buttons UpdateView shows for this member.
        /// </summary>
        public enum MemberItemState
        {
            Manage,
            View,
            Self
        }
        
        public Contact Contact
        {
            get
            {
                return contact;
            }
        }

        [SerializeField]
        private ContactRenderer contactRenderer;

        [SerializeField]
        private UIPanel imageMask;

        [SerializeField]
        private GameObject achievementFooter;
        
        [SerializeField]
        private TMPro.TextMeshPro lastAchievementLabel;
        
        [SerializeField]
        private TMPro.TextMeshPro achievementTimestampLabel;
        
        [SerializeField]
        private UILayout rightSideLayout;

        [SerializeField]
        private GameObject visitButtonGO;
        
        [SerializeField]
        private GameObject manageButtonGO;

        private ClanVH clanVH;

        private Contact contact;
        private gs.clan.Clan clan;

        /// <summary>
        /// Null when the contact has no role in the clan, and the row is then hidden.
        /// </summary>
        public ClanRoleDef MemberRole { get; private set; }

        public void Init(ClanVH clanVH, Contact contact, gs.clan.Clan clan, int maskDepth)
        {
            this.clanVH = clanVH;
            this.contact = contact;
            this.clan = clan;

            this.contactRenderer.Contact = this.contact;
            // Sets the depth of the image mask panel from the maskDepth the caller passes.
            this.imageMask.depth = maskDepth;

            UpdateView();
        }

        private void UpdateView()
        {
            achievementFooter.SetActive(false);
            contactRenderer.SetShowClanRank(true);
            // The contact was already assigned in Init. This repeat runs after the clan-rank
            // display is switched on.
            contactRenderer.Contact = contact;
            
            MemberRole = ClanDataManager.GetClanRoleDef(clan, contact.UserId);
            if (MemberRole == null)
            {
                Hide();
                return;
            }

            gameObject.SetActive(true);

            MemberItemState memberState = MemberItemState.View;

            // The local player is checked first, so the player's own row never gets a manage
            // button, even with manage rights.
            if (contact.UserId == ServerIdentityManager.ClientIdentity)
            {
                memberState = MemberItemState.Self;
            }
            else if (ClanDataManager.CanManagePlayer(contact.UserId))
            {
                memberState = MemberItemState.Manage;
            }

            switch (memberState)
            {
                case MemberItemState.Manage:
                    visitButtonGO.SetActive(SocialGate.VisitingFeatureEnabled);
                    manageButtonGO.SetActive(true);
                    break;
                case MemberItemState.View:
                    visitButtonGO.SetActive(SocialGate.VisitingFeatureEnabled);
                    manageButtonGO.SetActive(false);
                    break;
                case MemberItemState.Self:
                    visitButtonGO.SetActive(false);
                    manageButtonGO.SetActive(false);
                    break;
            }

            // Re-lays out the right side after the buttons are toggled, so it matches the buttons
            // now shown.
            rightSideLayout.Reposition();
        }

        public void Dispose()
        {
            contactRenderer.Contact = null;

            clanVH = null;

            contact = null;

            clan = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnVisitPresssed()
        {
            // The visiting flag is checked again at press time, not only when the layout was
            // built.
            if (SocialGate.VisitingFeatureEnabled)
            {
                clanVH.OnVisitPlayerClicked(contact.UserId);
            }
        }

        public void OnManageUser()
        {
            // Passes this member and clan to ClanVH, which opens the promotion UI.
            clanVH.OpenClanPromotion(contact, clan);
        }
    }
}
