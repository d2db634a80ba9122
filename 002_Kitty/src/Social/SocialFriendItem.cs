/*
 * One contact card in the social hub. Init must run first, since it stores the hub and the contact
 * and shows the visit button only while visiting is enabled. A press on visit passes the contact's
 * user id back to the hub.
 */
using Kitty.Social.Contacts;
using Kitty.Social.UI;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// One card in the social hub: the contact's card and a visit button.
    /// </summary>
    public class SocialFriendItem : MonoBehaviour
    {
        public const string ASSET_ID = "SocialFriendInsert";

        [SerializeField]
        private ContactRenderer contactRenderer;

        [SerializeField]
        private GameObject visitButtonGO;

        private SocialVH socialVH;

        public Contact Contact { get; private set; }

        public void Init(SocialVH socialVH, Contact contact)
        {
            this.socialVH = socialVH;
            Contact = contact;
            contactRenderer.Contact = contact;
            visitButtonGO.SetActive(SocialGate.VisitingFeatureEnabled);
        }

        public void OnVisitPressed()
        {
            // The gate is checked again on press, not only at Init. A card built while visiting
            // was enabled does nothing if the gate reads false at press time.
            if (SocialGate.VisitingFeatureEnabled)
            {
                socialVH.OnVisitPlayerClicked(Contact.UserId);
            }
        }
    }
}
