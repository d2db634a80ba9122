/*
 * A view holder for the clan tab. One UIStateController switches it between named content states:
 * clan info, no clan, find clan, the request lists and the player's own clan. Its button handlers
 * forward each press to an optional Action property, so the owning controller decides what
 * happens. UpdateClanView fills the info panel from a ClanProxy, working out member count,
 * language, minimum level, join button availability, current league and the previous competition
 * result. The view also exposes the search input and lends out a search-list button that can be
 * reparented elsewhere and later returned and hidden.
 */
using BadWordFilter;
using Core;
using gs;
using gs.chat;
using gs.clan;
using gs.data;
using gs.msg;
using gs.payload;
using Kitty.DataModel.Clans;
using Kitty.Managers;
using Kitty.Social.Chat;
using Kitty.Social.Clans;
using Kitty.Social.Competitions;
using Kitty.Social.Contacts;
using Kitty.Social.Properties;
using Kitty.Social.UI;
using Kitty.UI;
using Kitty.UI.Popup;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Kitty.Social
{
    public class ClanContentVH : MonoBehaviour
    {
        /// <summary>
        /// Asset id of this view, also the first entry of AssetIds.
        /// </summary>
        public const string ASSET_ID = "ClanTabContents";

        /// <summary>
        /// State names for SetContentState. GetContentState returns the active one for comparison,
        /// as UpdateClanView does with MY_CLAN.
        /// </summary>
        public const string CLAN_INFO = "ClanInfo";
        public const string NO_CLAN = "NoClan";
        public const string FIND_CLAN = "FindClan";
        public const string CLAN_REQUEST = "ClanRequest";
        public const string NO_CLAN_REQUEST = "NoClanRequest";
        public const string MY_CLAN = "MyClan";

        /// <summary>
        /// Builds a new array on every access, so callers cannot change a shared copy.
        /// </summary>
        public static string[] AssetIds
        {
            get
            {          
                return new string[]{
                        ASSET_ID,
                        "CreateEditClanUI",
                        "ClanSearchItem",
                        "ClanMemberInsert",
                        "ClanRequestItem",
                        "ClanPromotionUI",
                        "RequestToJoinClanUI"
                };
            }
        }

        [SerializeField]
        private UIStateController clanContentUC;

        // ---
        // Clan Info
        // ---

        [Header("Clan Info")]
        [SerializeField]
        private TextMeshPro clanNameLabel;

        [SerializeField]
        private TextMeshPro clanDescLabel;

        [SerializeField]
        private TextMeshPro clanMemberCountLabel;

        [SerializeField]
        private ClanBadgeRenderer clanBadgeRenderer;

        [SerializeField]
        private TextMeshPro clanLanguageLabel;

        [SerializeField]
        private TextMeshPro clanMinLevelLabel;

        // ---
        // Search Clan
        // ---

        [Header("Search")]
        [SerializeField]
        private GameObject recommendedGuildsLabelGO;

        [SerializeField]
        private GameObject noResultsLabelGO;

        [SerializeField]
        private TMP_InputFieldNGUI searchTermLabel;

        [SerializeField]
        private UIWidget searchListButtonParent;

        [SerializeField]
        private UIButton searchListButton;

        [SerializeField]
        private TextMeshPro searchListButtonText;

        // ---
        // Buttons
        // ---
        [Header("Buttons")]
        [SerializeField]
        private TextMeshPro createClanButtonText;

        [SerializeField]
        private TextMeshPro joinClanButtonText;

        [SerializeField]
        private UIButton joinClanButton;

        [SerializeField]
        private UIButton leaveClanButton;

        [SerializeField]
        private UIButton editClanButton;

        // ---
        // Competition
        // ---
        [Header("Competition")]
        [SerializeField]
        private TextMeshPro currentLeagueLabel;

        [SerializeField]
        private UIAsyncTexture leagueTexture;

        [SerializeField]
        private TextMeshPro previousPlaceLabel;

        [SerializeField]
        private TextMeshPro previousPointsLabel;

        // ---
        // Properties
        // ---
        public Action FindClanPressed { get; set; }
        public Action CreateClanPressed { get; set; }
        public Action RequestToJoinPressed { get; set; }
        public Action ReportPressed { get; set; }
        public Action SearchPressed { get; set; }
        public Action ClearPressed { get; set; }
        public Action LeavePressed { get; set; }
        public Action EditPressed { get; set; }
        public Action ViewMembersPressed { get; set; }
        public Action GetMorePressed { get; set; }

        /// <summary>
        /// The view starts hidden, and the owner must call Show.
        /// </summary>
        public void Init()
        {
            Hide();
        }

        public void Dispose()
        {

        }

        public void Show()
        {
            // SetActive runs only when the active state actually changes, so repeated Show or Hide
            // calls do nothing.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        public void OnFindClanPressed()
        {
            if (FindClanPressed != null)
            {
                FindClanPressed();
            }
        }

        public void OnCreateClanPressed()
        {
            if (CreateClanPressed != null)
            {
                CreateClanPressed();
            }
        }

        public void OnRequestToJoinPressed()
        {
            if (RequestToJoinPressed != null)
            {
                RequestToJoinPressed();
            }
        }

        public void OnReportPressed()
        {
            if (ReportPressed != null)
            {
                ReportPressed();
            }
        }

        public void OnSearchPressed()
        {
            if (SearchPressed != null)
            {
                SearchPressed();
            }
        }

        public void OnClearPressed()
        {
            if (ClearPressed != null)
            {
                ClearPressed();
            }
        }

        public void OnLeavePressed()
        {
            if (LeavePressed != null)
            {
                LeavePressed();
            }
        }

        public void OnEditPressed()
        {
            if (EditPressed != null)
            {
                EditPressed();
            }
        }

        public void OnViewMembersPressed()
        {
            if (ViewMembersPressed != null)
            {
                ViewMembersPressed();
            }
        }

        public void OnGetMorePressed()
        {
            if (GetMorePressed != null)
            {
                GetMorePressed();
            }
        }

        public void SetContentState(string state)
        {
            clanContentUC.ChangeState(state);
        }

        /// <summary>
        /// Returns the controller's current state name, one of the constants above once
        /// SetContentState has been used.
        /// </summary>
        public string GetContentState()
        {
            return clanContentUC.CurrentStateName;
        }

        public TMP_InputFieldNGUI SearchTermLabel
        {
            get
            {
                return searchTermLabel;
            }
        }

        public string CurrentSearchTerm
        {
            get
            {
                return searchTermLabel.text;
            }
        }

        /// <summary>
        /// Returns the recommended-guilds label object that the search list toggles.
        /// </summary>
        public GameObject RecommenedGuildLabelGO
        {
            get
            {
                return recommendedGuildsLabelGO;
            }
        }

        public GameObject NoResultsLabelGO
        {
            get
            {
                return noResultsLabelGO;
            }
        }

        public void UpdateForNoClan()
        {
            // Fills the "value_icon" template with the creation cost as {VALUE} and the icon key
            // of the creation currency as {ICON}.
            createClanButtonText.text = LocalizationUtils.Get("value_icon", new Dictionary<string, string> { { "{VALUE}", ClanDataManager.ClanSettings.CostToCreate.ToString() }, { "{ICON}", ItemManager.GetIconAssetKey(ClanDataManager.ClanSettings.CurrencyToCreate) } });
        }

        public UIButton JoinClanButton
        {
            get
            {
                return joinClanButton;
            }
        }

        public UIButton LeaveClanButton
        {
            get
            {
                return leaveClanButton;
            }
        }

        public void UpdateClanView(ClanProxy clanProxy)
        {
            // Both clanProxy and its Clan are dereferenced without checks here.
            gs.clan.Clan clan = clanProxy.Clan;

            clanNameLabel.text = clan.displayName;
            // The clan id goes before the description: id 42 with description "Cats" becomes
            // "#42", a newline, then "Cats".
            clanDescLabel.text = "#" + clan.id + "\n" + clan.description;
            // N is the number of keys in clan.players and M is the configured maximum. With 12
            // members and a cap of 30, "12" and "30" are substituted.
            clanMemberCountLabel.text = LocalizationUtils.Get("clan-member-n-of-m", new Dictionary<string, string> { { "{N}", clan.players.Keys.Count.ToString() }, { "{M}", ClanDataManager.ClanSettings.MaxMemberCount.ToString() } });
            clanLanguageLabel.text = LocalizationUtils.Get("clan-language-value", new Dictionary<string, string> { { "{VALUE}", KittyLocalizationManager.Instance.GetLocalizedLanguageName(clan.language) } });
            clanBadgeRenderer.ClanProxy = clanProxy;

            int minLevel;
            // The return value is ignored, so whatever the call leaves in minLevel is shown. A
            // value of 0 gives the "none" text.
            ClanDataManager.TryGetClanProperty(clan, "minLevel", out minLevel);
            string minLevelString = (minLevel != 0) ? minLevel.ToString() : LocalizationUtils.Get("clan-min-level-none");
            clanMinLevelLabel.text = LocalizationUtils.Get("clan-min-level-value", new Dictionary<string, string> { { "{VALUE}", minLevelString } });

            // A join counts as pending if the local identity is already in clan.pending, or if a
            // join cooldown is active for this clan.
            bool pendingJoin = clan.pending.ContainsKey(ServerIdentityManager.ClientIdentity);
            if (!pendingJoin)
            {
                pendingJoin = ClanDataManager.HasCooldownToJoin(clan.id);
            }

            // The join button is hidden when the clan takes no join requests. While a join is
            // pending it stays visible but is disabled, and shows the already-requested text.
            joinClanButton.gameObject.SetActive(clan.joinPermission != JoinPermission.None);
            joinClanButton.enabled = !pendingJoin;

            if (pendingJoin)
            {
                joinClanButtonText.text = LocalizationUtils.Get("clan-already-requested");
            }
            else
            {
                // Otherwise the button label comes from the permission definition for the clan's
                // join setting.
                ClanPermissionDef clanPermissionDef = ClanDataManager.GetClanPermissionDef(clan.joinPermission);
                joinClanButtonText.text = LocalizationUtils.Get(clanPermissionDef.JoinButtonText);
            }

            // The edit button is only updated in the MY_CLAN state, so set that state before
            // calling this. In other states the button keeps its previous visibility.
            if (clanContentUC.CurrentStateName == ClanContentVH.MY_CLAN)
            {
                editClanButton.gameObject.SetActive(ClanDataManager.CanManageDetails());
            }


            // Competition data is built from the clan, and then the current league and previous
            // competition are looked up from it.
            ClanCompetitionsData clanCompetitionData = new ClanCompetitionsData(clan);
            LeagueDef currentLeagueDef = null;
            CompetitionInstanceClanData previousCompetitionData = null;

            if (clanCompetitionData != null)
            {
                // A null league is swapped for an empty string, so TryGetValue never receives a
                // null key and simply finds nothing.
                ClanDataManager.LeagueDefs.TryGetValue(clanCompetitionData.League ?? string.Empty, out currentLeagueDef);

                if (!string.IsNullOrEmpty(clanCompetitionData.PreviousCompetition))
                {
                    // The previous competition's data is looked up only when there is a previous
                    // competition id.
                    clanCompetitionData.Competitions.TryGetValue(clanCompetitionData.PreviousCompetition, out previousCompetitionData);
                }
            }

            // No league definition found shows "n-a" and clears the league texture.
            if (currentLeagueDef == null)
            {
                currentLeagueLabel.text = LocalizationUtils.Get("n-a");
                leagueTexture.SetTextureAssetId(null);
            }
            else
            {
                currentLeagueLabel.text = LocalizationUtils.Get(currentLeagueDef.LeagueNameId);
                leagueTexture.SetTextureAssetId(currentLeagueDef.LeagueIconId);

            }

            // No previous competition shows 0 points and "n-a" for the place.
            if (previousCompetitionData == null)
            {
                previousPointsLabel.text = "0";
                previousPlaceLabel.text = LocalizationUtils.Get("n-a");
            }
            else
            { 
                // The score is shown even when the finalization result is missing, and only the
                // place falls back to "n-a".
                previousPointsLabel.text = previousCompetitionData.CurrentScore.ToString();

                FinalizationResult previousCompFinalization = previousCompetitionData.FinalizationResult;
                if (previousCompFinalization == null)
                {
                    previousPlaceLabel.text = LocalizationUtils.Get("n-a");
                }
                else
                {
                    previousPlaceLabel.text = previousCompetitionData.FinalizationResult.DisplayRank;
                }

            }
        }

        private void UpdateCompetitionData(LeagueDef leagueDef, FinalizationResult previousCompResults)
        {
        }

        /// <summary>
        /// Static, so it can be called without a view instance. It queues a one-button "generic"
        /// popup showing the APIError message, and onComplete runs from the popup's callback when
        /// one was given.
        /// </summary>
        public static void ShowClanError(APIError clanError, Action onComplete = null)
        {
            PopupManager.Queue.Push("generic",
                (popup) =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                },
                null,
                new PropertyContainer(new object[]{
                        "numButtons", 1,
                        "titleText", "Clan Error",
                        "bodyText", clanError.Message,
                        "button1Text", LocalizationUtils.Get("ok"),
                }),
                string.Empty
            );
        }

        /// <summary>
        /// With worldPositionStays set to false, the button keeps its local position, rotation and
        /// scale relative to the new parent. It is then made visible.
        /// </summary>
        public void ReparentSearchListButton(Transform target)
        {
            searchListButtonParent.transform.SetParent(target, false);

            searchListButtonParent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Moves the button back under this view and hides it. Each step runs only when needed, so
        /// calling it again has no effect.
        /// </summary>
        public void ReturnSearchListButton()
        {
            if (searchListButtonParent.transform.parent != transform)
            {
                searchListButtonParent.transform.SetParent(transform, false);
            }

            if (searchListButtonParent.gameObject.activeSelf)
            {
                searchListButtonParent.gameObject.SetActive(false);
            }
        }

        public UIWidget SearchListButtonParent
        {
            get
            {
                return searchListButtonParent;
            }
        }

        public UIButton SearchListButton
        {
            get
            {
                return searchListButton;
            }
        }

        /// <summary>
        /// Only changes the label text. The button's visibility is managed by the reparent and
        /// return methods.
        /// </summary>
        public void SetSearchListButtonText(string text)
        {
            searchListButtonText.text = text;
        }

    }
}
