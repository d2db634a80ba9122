/*
 * Fills the social hub in two chained async steps. Show first fetches the friend list, then their
 * contact info, and only then draws the cards, NPC contacts first. A failed step only logs an
 * error, and the cards from any earlier showing remain. Init sets the close callback and Show sets
 * the visit callback; Dispose drops both, after which the buttons do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.AssetManager;
using Kitty.Social.Contacts;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The social hub ("SocialHubContainerSmall"): one card per NPC contact and friend, filled in when Show has
    /// fetched the friends and their info; a card's visit button calls the onVisitPlayer callback given to Show.
    /// </summary>
    public class SocialVH : MonoBehaviour
    {
        private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<SocialVH>();

        [SerializeField]
        private UIGrid friendGrid;

        private readonly List<SocialFriendItem> friendItems = new List<SocialFriendItem>();
        private Action onClosed;
        private Action<string, IDictionary<string, object>> onVisitPlayer;

        public void Init(Action onClosed)
        {
            this.onClosed = onClosed;
        }

        public void Show(Action<string, IDictionary<string, object>> onVisitPlayer, int targetTab)
        {
            this.onVisitPlayer = onVisitPlayer;
            gameObject.SetActive(true);

            // The info request is created only inside this completion handler, so it always uses
            // the freshly fetched list.
            IFriendListRequest friendsRequest = ContactsManager.CreateFriendListRequest();
            friendsRequest.TaskCompleted += task =>
            {
                // Each friend is looked up by user id in ContactsManager, so the info request and
                // the cards both use the contacts it holds.
                List<Contact> friends = friendsRequest.Friends.Select(friend => ContactsManager.GetContactById(friend.UserId)).ToList();
                ContactInfoRequest infoRequest = ContactsManager.CreateGetContactInfoRequest(friends, false);
                // NPC contacts come before friends, which fixes their order in the grid.
                infoRequest.TaskCompleted += infoTask => ShowContacts(ContactsManager.NPCContacts.Concat(friends));
                infoRequest.TaskError += infoTask => logger.Error("Friends' info cannot be read: {0}", infoRequest.LastError);
                infoRequest.StartTask();
            };
            friendsRequest.TaskError += task => logger.Error("Friends cannot be read: {0}", friendsRequest.ErrorResult);
            friendsRequest.StartTask();
        }

        public void OnVisitPlayerClicked(string userId)
        {
            if (onVisitPlayer != null)
            {
                onVisitPlayer(userId, null);
            }
        }

        public void OnCloseClicked()
        {
            gameObject.SetActive(false);
            if (onClosed != null)
            {
                onClosed();
            }
        }

        public void Dispose()
        {
            onClosed = null;
            onVisitPlayer = null;
        }

        private void ShowContacts(IEnumerable<Contact> contacts)
        {
            // The hub may be gone by the time the replies arrive.
            if (this == null)
            {
                return;
            }
            // Each reply rebuilds the cards from scratch, so showing the hub again does not
            // duplicate them.
            foreach (SocialFriendItem item in friendItems)
            {
                Destroy(item.gameObject);
            }
            friendItems.Clear();
            foreach (Contact contact in contacts)
            {
                SocialFriendItem item = AssetManager.Instance.Instantiate<GameObject>(SocialFriendItem.ASSET_ID).GetComponent<SocialFriendItem>();
                item.transform.SetParent(friendGrid.transform, false);
                item.Init(this, contact);
                friendItems.Add(item);
            }
            // Lays out the grid once, after all cards are added.
            friendGrid.Reposition();
        }
    }
}
