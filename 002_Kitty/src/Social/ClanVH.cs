/*
 * Runs every screen of the clan hub inside one ClanContentVH. Init builds the child panels and
 * binds the content's button callbacks to private handlers; it must run before Show. Show
 * registers for clan connect and disconnect events, then opens either a given clan's details or
 * the player's own clan. At most one proxy is "viewed" at a time: View swaps the update
 * subscription, so server refreshes redraw the page. The search results, members and join requests
 * all share one row list that is cleared before each redraw, and rows are added only after server
 * or contact-info replies arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AssetManager;
using gs;
using gs.clan;
using gs.data;
using Kitty.DataModel;
using Kitty.DataModel.Clans;
using Kitty.Events;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Social.Contacts;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The clan hub (asset "ClanVH"). It holds the clan panel (ClanContentVH) and answers its buttons: the
    /// player's clan or the no-clan view, search, a clan's details and join request, create and edit, members
    /// and join requests. Hide closes it and calls the OnComplete given to Show; a member's visit button
    /// reaches the onVisitPlayer callback.
    /// </summary>
    public class ClanVH : MonoBehaviour
    {
        public const string ASSET_ID = "ClanVH";
        /// <summary>
        /// Results requested per search call. A reply holding exactly this many clans is taken to
        /// mean more pages may follow.
        /// </summary>
        private const int SEARCH_PAGE = 10;

        public enum ClanVHStates
        {
            Clan,
            ClanInfo
        }

        [SerializeField]
        private UIGrid searchList;

        [SerializeField]
        private UIGrid memberList;

        [SerializeField]
        private UIGrid requestList;

        // Shown while the player is in a clan: its join requests.
        [SerializeField]
        private GameObject viewRequestsButton;

        private ClanContentVH content;
        private ClanCreateEditUI createEditUI;
        private ClanPromotionUI promotionUI;
        private ClanJoinRequest joinRequest;
        private ClanProxy viewedProxy;
        /// <summary>
        /// One list holds the rows of all three grids (search, members, requests). ClearRows
        /// therefore empties whichever list is showing, and its count serves as the paging offset
        /// for search.
        /// </summary>
        private readonly List<MonoBehaviour> rows = new List<MonoBehaviour>();
        private Action onComplete;
        private Action<string, IDictionary<string, object>> onVisitPlayer;

        public ClanContentVH Content
        {
            get { return content; }
        }

        public ClanProxy ViewedProxy
        {
            get { return viewedProxy; }
        }

        /// <summary>
        /// A hub under the overlay container, ready to Show.
        /// </summary>
        public static ClanVH CreateClanVH(Transform overlayContainer)
        {
            // The hub's prefab is loaded by asset id. Init then builds the children and hides the
            // hub, so the caller gets it inactive until Show.
            ClanVH clanVH = AssetManager.Instance.Instantiate<GameObject>(ASSET_ID).GetComponent<ClanVH>();
            clanVH.transform.SetParent(overlayContainer, false);
            clanVH.Init();
            return clanVH;
        }

        public void Init()
        {
            content = Child<ClanContentVH>(ClanContentVH.ASSET_ID);
            content.Init();
            createEditUI = Child<ClanCreateEditUI>(ClanCreateEditUI.ASSET_ID);
            createEditUI.gameObject.SetActive(false);
            promotionUI = Child<ClanPromotionUI>(ClanPromotionUI.ASSET_ID);
            promotionUI.gameObject.SetActive(false);
            // The join request panel is found by this prefab name rather than an ASSET_ID
            // constant, and it starts with no clan (Init(null)).
            joinRequest = Child<ClanJoinRequest>("RequestToJoinClanUI");
            joinRequest.Init(null);
            // The find and clear buttons both start a fresh search with an empty term, which lists
            // clans without a name filter.
            content.FindClanPressed = () => Search(string.Empty, false);
            content.SearchPressed = () => Search(content.CurrentSearchTerm, false);
            content.ClearPressed = () =>
            {
                content.SearchTermLabel.text = string.Empty;
                Search(string.Empty, false);
            };
            // Keeps the current term and sets more to true, so the existing rows stay and the next
            // page is appended after them.
            content.GetMorePressed = () => Search(content.CurrentSearchTerm, true);
            // A null clan opens the form for creating. Passing the current clan opens it for
            // editing, and each mode saves through its own handler.
            content.CreateClanPressed = () => createEditUI.Show(null, OnCreateSaved);
            content.EditPressed = () => createEditUI.Show(GS.Api.ClanManager.currentClan, OnEditSaved);
            // Uses the proxy on view at press time, so this acts on whichever clan's details are
            // currently shown.
            content.RequestToJoinPressed = () => new ClanInfoContentController(viewedProxy, joinRequest).ShowJoinRequest();
            content.LeavePressed = OnLeave;
            content.ViewMembersPressed = ShowMembers;
            // The hub stays hidden until Show.
            gameObject.SetActive(false);
        }

        public void Show(ClanVHStates state, int tab, PropertyContainer data, Action OnComplete, Action<string, IDictionary<string, object>> onVisitPlayer = null)
        {
            this.onComplete = OnComplete;
            this.onVisitPlayer = onVisitPlayer;
            // The hub stacks above the panels shown (the competition's leaderboard under a viewed clan's page).
            PanelManager.AddPanel(GetComponent<UIPanel>());
            gameObject.SetActive(true);
            content.Show();
            // Removing the handlers before adding them keeps exactly one subscription each, even
            // when Show runs several times without Dispose.
            GS.Api.ClanManager.OnConnect -= OnClanConnectionChanged;
            GS.Api.ClanManager.OnDisconnect -= OnClanConnectionChanged;
            GS.Api.ClanManager.OnConnect += OnClanConnectionChanged;
            GS.Api.ClanManager.OnDisconnect += OnClanConnectionChanged;
            // The clan id is read from the optional "clanid" entry. A missing id, or a null data
            // container, falls back to showing the player's own clan.
            string clanId = data == null ? null : Data.Opt<string>(data, "clanid");
            if (state == ClanVHStates.ClanInfo && !string.IsNullOrEmpty(clanId))
            {
                ShowClanInfo(ClientClanManager.GetClanProxy(clanId));
            }
            else
            {
                ShowOwnClan();
            }
        }

        public void Hide()
        {
            PanelManager.RemovePanel(GetComponent<UIPanel>());
            gameObject.SetActive(false);
            // The callback is cleared before it is invoked, so each Show's OnComplete runs at most
            // once, even if the callback calls Hide again.
            Action callback = onComplete;
            onComplete = null;
            if (callback != null)
            {
                callback();
            }
        }

        public void OnClosePressed()
        {
            Hide();
        }

        public void Dispose()
        {
            GS.Api.ClanManager.OnConnect -= OnClanConnectionChanged;
            GS.Api.ClanManager.OnDisconnect -= OnClanConnectionChanged;
            // Unsubscribes from the viewed proxy's updates before the references are dropped.
            View(null);
            ClearRows();
            joinRequest.Dispose();
            onComplete = null;
            onVisitPlayer = null;
        }

        public void OnVisitPlayerClicked(string userId)
        {
            if (onVisitPlayer != null)
            {
                // The null argument stands for no extra visit data.
                onVisitPlayer(userId, null);
            }
        }

        public void OpenClanPromotion(Contact contact, gs.clan.Clan clan)
        {
            promotionUI.Show(this, contact, clan);
        }

        /// <summary>
        /// The details of a clan (state ClanInfo), fetched again from the server.
        /// </summary>
        public void ShowClanInfo(ClanProxy proxy)
        {
            // Moves the get-more button out of the search list and drops the old rows before
            // showing details.
            content.ReturnSearchListButton();
            ClearRows();
            content.SetContentState(ClanContentVH.CLAN_INFO);
            // Drawing from the cached proxy gives an immediate view. The update request that
            // follows fires OnUpdate when the server replies, and RefreshView then redraws the
            // page.
            View(proxy);
            ClientClanManager.UpdateClanProxy(proxy.ClanId);
        }

        /// <summary>
        /// Join requests to the player's clan (states ClanRequest or NoClanRequest), a row each.
        /// </summary>
        public void OnViewRequestsPressed()
        {
            gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
            // An empty pending map selects the no-requests state. The rows are still rebuilt, as
            // an empty list.
            content.SetContentState(clan.pending.Count > 0 ? ClanContentVH.CLAN_REQUEST : ClanContentVH.NO_CLAN_REQUEST);
            // The pending map's keys are the askers' user ids, and its values hold an optional
            // "message", which defaults to an empty string.
            WithContactInfo(clan.pending.Keys, () =>
            {
                foreach (KeyValuePair<string, object> request in clan.pending)
                {
                    ClanRequestItem row = AddRow<ClanRequestItem>(ClanRequestItem.ASSET_ID, requestList);
                    row.Init(this, ContactsManager.GetContactById(request.Key), Data.Opt(request.Value, "message", string.Empty));
                }
            });
        }

        public void AnswerRequest(string userId, bool accept)
        {
            gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
            // Both accept and decline redraw the request list through OnViewRequestsPressed once
            // the server replies. Errors go to the shared clan error display.
            Action<IDictionary<string, object>> done = reply => OnViewRequestsPressed();
            if (accept)
            {
                clan.accept(userId, null, done, error => ClanContentVH.ShowClanError(error));
            }
            else
            {
                clan.decline(userId, done, error => ClanContentVH.ShowClanError(error));
            }
        }

        /// <summary>
        /// One row per member of the clan on view; a member list of the player's own clan refreshes after a
        /// promotion change.
        /// </summary>
        public void ShowMembers()
        {
            // This needs a viewed proxy whose Clan is loaded, so it runs from the details or
            // own-clan page.
            gs.clan.Clan clan = viewedProxy.Clan;
            WithContactInfo(clan.players.Keys, () =>
            {
                foreach (string userId in clan.players.Keys)
                {
                    ClanMemberItem row = AddRow<ClanMemberItem>(ClanMemberItem.ASSET_ID, memberList);
                    row.Init(this, ContactsManager.GetContactById(userId), clan, 0);
                }
            });
        }

        // Fetches the users' contact info (name, level, clan), then clears the rows and draws new ones.
        private void WithContactInfo(IEnumerable<string> userIds, Action draw)
        {
            // Ids are resolved to contacts through ContactsManager so the request can fill in
            // their info. Drawing waits for the task to complete.
            ContactInfoRequest request = ContactsManager.CreateGetContactInfoRequest(userIds.Select(ContactsManager.GetContactById), false);
            request.TaskCompleted += task =>
            {
                // Rows are cleared only when the info arrives, so the previous rows stay visible
                // during the fetch.
                ClearRows();
                draw();
            };
            request.StartTask();
        }

        private void ShowOwnClan()
        {
            ClearRows();
            content.ReturnSearchListButton();
            // The requests button appears only for a player who is in a clan.
            viewRequestsButton.SetActive(GS.Api.ClanManager.currentClan != null);
            if (GS.Api.ClanManager.currentClan != null)
            {
                content.SetContentState(ClanContentVH.MY_CLAN);
                // Draws the client's cached clan proxy first, then asks the server for a fresh
                // copy, which redraws through OnUpdate.
                View(ClientClanManager.ClientClanProxy());
                ClientClanManager.UpdateClanProxy(GS.Api.ClanManager.currentClan.id);
            }
            else
            {
                // Drops any viewed clan so that no proxy update can redraw over the no-clan view.
                View(null);
                content.SetContentState(ClanContentVH.NO_CLAN);
                content.UpdateForNoClan();
            }
        }

        private void View(ClanProxy proxy)
        {
            // Unhooks the old proxy first, so only the proxy on view can trigger a redraw.
            if (viewedProxy != null)
            {
                viewedProxy.OnUpdate -= RefreshView;
            }
            viewedProxy = proxy;
            if (viewedProxy != null)
            {
                viewedProxy.OnUpdate += RefreshView;
                // Redraws at once from whatever the proxy already holds rather than waiting for
                // its next update.
                RefreshView();
            }
        }

        private void RefreshView()
        {
            // A proxy whose Clan is still null has not loaded yet, so the redraw is skipped until
            // a later OnUpdate.
            if (viewedProxy.Clan != null)
            {
                content.UpdateClanView(viewedProxy);
            }
        }

        private void OnClanConnectionChanged(object sender, ClanManagerEventArgs e)
        {
            // Joining, leaving or losing the clan connection returns the hub to the player's
            // own-clan view, whichever page was showing.
            ShowOwnClan();
        }

        private void Search(string term, bool more)
        {
            content.SetContentState(ClanContentVH.FIND_CLAN);
            if (!more)
            {
                // A new search clears the rows. "More" keeps them, so rows.Count below becomes the
                // offset of the next page: after two full pages it is 20.
                ClearRows();
            }
            // An empty term sends no filter. Otherwise the only filter is a match on "name".
            List<object> filters = string.IsNullOrEmpty(term) ? new List<object>() : new List<object> { Data.Obj("name", term) };
            // The arguments are the filters, the ordering "-members", the page size and the offset
            // taken from the rows already listed.
            GS.Api.ClanManager.search(filters, new List<object> { "-members" }, SEARCH_PAGE, rows.Count, reply =>
            {
                // A reply without "clans" counts as an empty page.
                List<object> clans = Data.Opt(reply, "clans", new List<object>());
                foreach (IDictionary<string, object> clan in clans)
                {
                    // Each clan from the reply is stored through ClientClanManager.SetClan, and
                    // the returned proxy backs both the row and a later details view.
                    AddRow<ClanSearchItem>(ClanSearchItem.ASSET_ID, searchList).Init(this, ClientClanManager.SetClan(clan));
                }
                // The recommended-clans heading shows only for a search without a term.
                content.RecommenedGuildLabelGO.SetActive(string.IsNullOrEmpty(term));
                // This counts all rows, so a "more" request that brings nothing new does not show
                // "no results" while earlier rows remain.
                content.NoResultsLabelGO.SetActive(rows.Count == 0);
                // A full page may have more after it: the "get more" button goes under the list.
                if (clans.Count == SEARCH_PAGE)
                {
                    content.ReparentSearchListButton(searchList.transform);
                }
                else
                {
                    content.ReturnSearchListButton();
                }
            }, error => ClanContentVH.ShowClanError(error));
        }

        // Creating costs ClanSettings.CostToCreate of CurrencyToCreate, spent once the clan is made; short of it, nothing is sent.
        private void OnCreateSaved(ClanCreateEditUI form)
        {
            ClanSettings settings = ClanDataManager.ClanSettings;
            // The shortfall is the cost minus the balance. For example, a cost of 50 with 30 held
            // gives 20, reported in the error text. A balance of 50 or more gives 0 or less, and
            // creation proceeds.
            int missing = settings.CostToCreate - PlayerModel.Instance.CurrencyBalance(settings.CurrencyToCreate);
            if (missing > 0)
            {
                ClanContentVH.ShowClanError(new APIError(LocalizationUtils.Get("hard-currency-required-for-purchase", new Dictionary<string, string>
                    { { "{HARD_CURRENCY_AMOUNT}", missing.ToString() }, { "{HARD_CURRENCY}", LocalizationUtils.Get("hard-currency") } })));
                return;
            }
            GS.Api.ClanManager.create(form.ClanName, Data.Obj("description", form.Description, "displayImage", form.Badge, "joinPermission", form.Permission.ToString(),
                "language", form.Language, "data", Data.Obj("minLevel", form.MinLevel)), reply =>
                {
                    // The currency is consumed only after the server confirms the clan was
                    // created, so a failed create spends nothing.
                    PlayerModel.Instance.CurrencyConsume(settings.CurrencyToCreate, settings.CostToCreate, null).Apply();
                    form.Hide();
                }, error => ClanContentVH.ShowClanError(error));
        }

        private void OnEditSaved(ClanCreateEditUI form)
        {
            gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
            // Editing takes two calls in sequence. First the clan fields change, then the clan's
            // data node gets minLevel. The form closes only after both succeed, and a failure at
            // either step shows an error and leaves the form open.
            clan.change(Data.Obj("displayName", form.ClanName, "description", form.Description, "displayImage", form.Badge, "joinPermission", form.Permission.ToString(),
                "language", form.Language), reply => clan.updateData(Data.Obj("minLevel", form.MinLevel), done => form.Hide(), error => ClanContentVH.ShowClanError(error)),
                error => ClanContentVH.ShowClanError(error));
        }

        private void OnLeave()
        {
            // A successful leave is announced globally as PLAYER_LEFT_CLAN.
            GS.Api.ClanManager.currentClan.leave(reply => GlobalEventDispatcher.DispatchEvent(EventTypes.PLAYER_LEFT_CLAN), error => ClanContentVH.ShowClanError(error));
        }

        private T Child<T>(string assetId) where T : Component
        {
            T child = AssetManager.Instance.Instantiate<GameObject>(assetId).GetComponent<T>();
            // Passing false keeps the prefab's local layout under the hub.
            child.transform.SetParent(transform, false);
            return child;
        }

        private T AddRow<T>(string assetId, UIGrid list) where T : MonoBehaviour
        {
            T row = AssetManager.Instance.Instantiate<GameObject>(assetId).GetComponent<T>();
            row.transform.SetParent(list.transform, false);
            rows.Add(row);
            // The grid is repositioned after every added row, so the list lays out correctly as
            // rows arrive one by one from replies.
            list.Reposition();
            return row;
        }

        private void ClearRows()
        {
            foreach (MonoBehaviour row in rows)
            {
                // Member rows are disposed before they are destroyed. The other row types are only
                // destroyed.
                if (row is ClanMemberItem)
                {
                    ((ClanMemberItem)row).Dispose();
                }
                // Destroy is deferred: unparented, the old rows are not laid out with the new ones.
                row.transform.SetParent(null);
                Destroy(row.gameObject);
            }
            rows.Clear();
        }
    }
}
