/*
 * Shows one pending request to join the player's clan and hands the player's answer back to the
 * hub. Init must run first, because it stores the hub and the contact that both button handlers
 * read. Each answer goes to ClanVH.AnswerRequest, keyed by the asker's user id.
 */
using Kitty.Social.Contacts;
using Kitty.Social.UI;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// One join request to the player's clan (asset "ClanRequestItem"): the asker's card and message, accept
    /// and decline.
    /// </summary>
    public class ClanRequestItem : MonoBehaviour
    {
        public const string ASSET_ID = "ClanRequestItem";

        [SerializeField]
        private ContactRenderer contactRenderer;

        [SerializeField]
        private TextMeshPro messageLabel;

        private ClanVH clanVH;

        public Contact Contact { get; private set; }

        public void Init(ClanVH clanVH, Contact contact, string message)
        {
            this.clanVH = clanVH;
            Contact = contact;
            contactRenderer.Contact = contact;
            messageLabel.text = message;
        }

        public void OnAcceptPressed()
        {
            // True accepts the request. Once the server replies, the hub redraws the whole request
            // list, so this row is destroyed and replaced rather than updated in place.
            clanVH.AnswerRequest(Contact.UserId, true);
        }

        public void OnDeclinePressed()
        {
            clanVH.AnswerRequest(Contact.UserId, false);
        }
    }
}
