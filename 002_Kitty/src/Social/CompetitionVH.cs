/*
 * Hosts the competition screens and routes tab changes between them. Init loads each panel asset
 * synchronously and keeps its load id. It instantiates the panels under contentTarget, hides the
 * tooltip and leaderboard popup, collapses all panels, and then initializes each tab controller
 * with this menu. Show opens only once CompetitionDataManager is loaded, subscribes to tab and
 * competition events, and picks the first tab. HandleEvent lets the current controller redirect a
 * tab click or swaps in the controller for the new tab. Update refreshes the score, timer and
 * current controller each frame while data is loaded. Hide and Dispose undo the subscriptions and
 * release the assets.
 */
using Core;
using Core.AssetManager;
using Core.GameEvent;
using gs;
using Kitty.GameStates.World;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Social.Competitions;
using Kitty.UI;
using Kitty.UI.MenuAnimations;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Social
{
    public class CompetitionVH : BaseMenu, IEventHandler
    {
        public const string ASSET_ID = "SocialCompetitionContainer";
        private const string TIME_ENDED_LOC = "GuildCompetitionComplete_Time_Ended";

        #region Inspector

        [Header("Competition")]
        [SerializeField]
        private TMPro.TextMeshPro timerLabel;
        [SerializeField]
        private TMPro.TextMeshPro scoreLabel;

        [SerializeField]
        private SocialHubTabContainer tabContainer;

        [SerializeField]
        private Transform contentTarget;

        [SerializeField]
        private ClanBadgeRenderer badgeRenderer;

        #endregion Inspector

        /// <summary>
        /// Tab indexes used both by tabContainer.CurrentTab and as positions in uiControllers, so
        /// both must keep the same order.
        /// </summary>
        public const int TASK_TAB = 0;
        public const int STANDINGS_TAB = 1;
        public const int LEAGUE_TAB = 2;
        public const int REWARD_TAB = 3;
        public const int LEADERBOARD_TAB = 4;

        /// <summary>
        /// Builds a new array on each get, so a caller can change its copy without side effects.
        /// </summary>
        public static string[] AssetIds
        {
            get
            {
                return new string[]{
                    "SocialCompetition_TasksPanel",
                    "SocialCompetition_CompetitionPanel",
                    "SocialCompetition_BadgesPanel",
                    CompetitionRewardsVH.ASSET_ID,
                    "SocialCompetition_MyClubsPanel",
                    CompetitionTooltip.ASSET_ID,
                    "SocialCompetition_FundraiserComplete",
                    "SocialCompetition_GlobalLeaderboardPopup",
                };
            }
        }

        public SocialHubTabContainer TabContainer
        {
            get { return this.tabContainer; }
        }

        public TaskContentVH TaskContent
        {
            get; private set;
        }

        public ClanStandingsVH ClanStandings
        {
            get; private set;
        }

        public LeagueContentVH LeagueContent
        {
            get; private set;
        }

        public CompetitionRewardsVH RewardContent
        {
            get;
            private set;
        }

        public ClanLeaderboardVH ClanLeaderboard
        {
            get;
            private set;
        }

        public CompetitionTooltip Tooltip
        {
            get;
            private set;
        }

        public GlobalLeaderboardVH GlobalLeaderboard
        {
            get;
            private set;
        }

        /// <summary>
        /// Controller for the tab now shown; it stays null until a tab click selects one.
        /// </summary>
        private ICompetitionUC currentUIController = null;

        /// <summary>
        /// Load ids returned by LoadAssetSync; UnloadAssets releases them all and empties the list.
        /// </summary>
        private List<int> assetLoadIds = new List<int>();
        /// <summary>
        /// Starts at -1 so the first score read in Update always writes the label.
        /// </summary>
        private int currentScore = -1;

        /// <summary>
        /// Five controllers in TAB constant order: index 0 tasks through 4 (LEADERBOARD_TAB) the
        /// clan leaderboard. A null slot is skipped by Init and Dispose and logged by
        /// UpdateUIController.
        /// </summary>
        public ICompetitionUC[] uiControllers = new ICompetitionUC[]
        {
            new CompetitionTaskUC(),
            new StandingsUC(),
            new LeagueContentUC(),
            new CompetitionRewardUC(),
            new ClanLeaderboardUC()
        };

        private void UnloadAssets()
        {
            for (int i = 0; i < assetLoadIds.Count; ++i)
            {
                AssetManager.Instance.UnloadAssets(assetLoadIds[i]);
            }
            this.assetLoadIds.Clear();
        }

        /// <summary>
        /// Only records the load id; the callers then instantiate the loaded asset by the same id.
        /// </summary>
        private void LoadAsset(string assetId)
        {
            assetLoadIds.Add(AssetManager.Instance.LoadAssetSync(assetId).AssetLoadProxy.LoadId);
        }

        /// <summary>
        /// Unloading first keeps a repeated Init from leaving earlier load ids behind.
        /// </summary>
        public override void Init(Action onClosedCallback)
        {
            base.Init(onClosedCallback);

            UnloadAssets();

            LoadAsset("SocialCompetition_TasksPanel");
            TaskContent = AssetManager.Instance.Instantiate<GameObject>("SocialCompetition_TasksPanel").GetComponent<TaskContentVH>();
            TaskContent.transform.SetParent(contentTarget, false);

            LoadAsset("SocialCompetition_CompetitionPanel");
            this.ClanStandings = AssetManager.Instance.Instantiate<GameObject>("SocialCompetition_CompetitionPanel").GetComponent<ClanStandingsVH>();
            this.ClanStandings.transform.SetParent(contentTarget, false);

            LoadAsset("SocialCompetition_BadgesPanel");
            this.LeagueContent = AssetManager.Instance.Instantiate<GameObject>("SocialCompetition_BadgesPanel").GetComponent<LeagueContentVH>();
            this.LeagueContent.transform.SetParent(contentTarget, false);

            LoadAsset(CompetitionRewardsVH.ASSET_ID);
            RewardContent = AssetManager.Instance.Instantiate<GameObject>(CompetitionRewardsVH.ASSET_ID).GetComponent<CompetitionRewardsVH>();
            RewardContent.transform.SetParent(contentTarget, false);

            LoadAsset("SocialCompetition_MyClubsPanel");
            ClanLeaderboard = AssetManager.Instance.Instantiate<GameObject>("SocialCompetition_MyClubsPanel").GetComponent<ClanLeaderboardVH>();
            ClanLeaderboard.transform.SetParent(contentTarget, false);

            LoadAsset(CompetitionTooltip.ASSET_ID);
            Tooltip = AssetManager.Instance.Instantiate<GameObject>(CompetitionTooltip.ASSET_ID).GetComponent<CompetitionTooltip>();
            Tooltip.transform.SetParent(contentTarget, false);
            // Both popups start hidden and open only on demand.
            Tooltip.Hide();

            LoadAsset("SocialCompetition_GlobalLeaderboardPopup");
            GlobalLeaderboard = AssetManager.Instance.Instantiate<GameObject>("SocialCompetition_GlobalLeaderboardPopup").GetComponent<GlobalLeaderboardVH>();
            GlobalLeaderboard.transform.SetParent(contentTarget, false);
            GlobalLeaderboard.Hide();

            // Passing null collapses every panel, which requires all five panel properties to be
            // assigned above.
            SetActiveContent(null);

            // Controllers are initialized after every panel property is set, since each receives
            // this menu.
            foreach (ICompetitionUC uiController in uiControllers)
            {
                if (uiController != null)
                {
                    uiController.Init(this);
                }
            }
        }

        /// <summary>
        /// Controllers are hidden before being disposed. SOCIAL_TAB_CLICKED is dropped here as well
        /// as in Hide; the start and end subscriptions are removed only in Hide.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (ICompetitionUC uiController in uiControllers)
            {
                if (uiController != null)
                {
                    uiController.Hide();
                    uiController.Dispose();
                }
            }
            UnloadAssets();
            GlobalEventDispatcher.Unsubscribe("SOCIAL_TAB_CLICKED", this);
        }

        /// <summary>
        /// Without loaded data the menu does not show at all. A reset is requested only when no
        /// load is already running.
        /// </summary>
        public override void Show()
        {
            CompetitionDataManager compMan = CompetitionDataManager.Instance;
            if (!compMan.IsLoaded)
            {
                if (!compMan.IsLoading)
                {
                    compMan.Reset();
                }
                return;
            }

            base.Show();

            // Prevent Invalid State errors
            if (badgeRenderer != null)
            {
                badgeRenderer.ClanProxy = ClientClanManager.ClientClanProxy();
            }

            GlobalEventDispatcher.Subscribe("SOCIAL_TAB_CLICKED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_COMPETITION_STARTED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_COMPETITION_ENDED", this, true);

            // Opens on tasks by default, or on the end-flow tab once rewards are ready.
            int openTab = TASK_TAB;
            if (compMan.ClientRewardsReady)
            {
                openTab = GetTabForCompetitionEndFlow();
            }

            tabContainer.Init(openTab);
        }

        /// <summary>
        /// Closes the popups, drops all three subscriptions, disposes the tabs and then broadcasts
        /// CLAN_COMP_COMPETITION_UPDATED.
        /// </summary>
        public override void Hide(bool immediate = false)
        {
            base.Hide(immediate);

            if (Tooltip != null)
            {
                Tooltip.Hide();
            }

            if (GlobalLeaderboard != null)
            {
                GlobalLeaderboard.Hide();
            }            

            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_COMPETITION_ENDED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_COMPETITION_STARTED", this);
            GlobalEventDispatcher.Unsubscribe("SOCIAL_TAB_CLICKED", this);

            tabContainer.Dispose();
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_COMPETITION_UPDATED", null);
        }

        /// <summary>
        /// Runs every frame but does nothing until the data manager reports loaded.
        /// </summary>
        private void Update()
        {
            CompetitionDataManager compMan = CompetitionDataManager.Instance;
            if (compMan.IsLoaded)
            {
                UpdateScore(compMan.ClientClanScore);
                UpdateTimer();
                if (currentUIController != null)
                {
                    currentUIController.Update();
                }
            }
        }

        /// <summary>
        /// Reuses the JoinClan invalid-action type with a fixed message at the origin.
        /// </summary>
        public void ShowComingSoon()
        {
            InvalidActionParams info = new InvalidActionParams
            {
                Type = InvalidActionType.JoinClan,
                UIPosition = Vector3.zero,
                FloatingText = "Coming soon!"
            };

            WorldUI.Instance.InvalidActionManager.ShowInvalidAction(info);
        }

        /// <summary>
        /// This is used when the competition has ended flow is in progress, when the user
        /// clicks another tab. 
        /// </summary>
        public void ShowTabClickRejectedMessage(string message, int tabIndex)
        {
            InvalidActionParams info = new InvalidActionParams
            {
                Type = InvalidActionType.CompetitionTabClickRejected,
                UIPosition = this.TabContainer.TabPosition(tabIndex),
                FloatingText = message,
            };

            WorldUI.Instance.InvalidActionManager.ShowInvalidAction(info);
        }

        /// <summary>
        /// All times are compared with DateTime.UtcNow. Example: before a start that is 2 hours
        /// away, it counts down to NextCompetitionStartTime. Once started, or once that start time
        /// has passed, it counts to CompetitionEndTime, and zero or less remaining shows the ended
        /// text.
        /// </summary>
        private void UpdateTimer()
        {
            CompetitionDataManager compMan = CompetitionDataManager.Instance;
            DateTime endTime;

            if (compMan.CompetitionStarted || compMan.NextCompetitionStartTime <= DateTime.UtcNow)
            {
                // Competition is currently running, or the start time already went by
                endTime = compMan.CompetitionEndTime;
            }
            else
            {
                // Competition hasn't started yet, count down to the next start time
                endTime = compMan.NextCompetitionStartTime;
            }

            TimeSpan remainingTime = endTime - DateTime.UtcNow;
            if (remainingTime.Ticks > 0)
            {
                timerLabel.text = LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", remainingTime);
            }
            else
            {
                timerLabel.text = LocalizationUtils.Get(TIME_ENDED_LOC);
            }
        }

        /// <summary>
        /// The label is rewritten only when the score changes, not every frame.
        /// </summary>
        private void UpdateScore(int newScore)
        {
            if (newScore != currentScore)
            {
                currentScore = newScore;
                scoreLabel.text = newScore.ToString();
            }
        }

        /// <summary>
        /// The old controller is hidden before the new one is set. An empty slot leaves
        /// currentUIController null, so Update stops forwarding frames until another tab is chosen.
        /// </summary>
        private void UpdateUIController()
        {
            if (tabContainer.CurrentTab < 0 || tabContainer.CurrentTab >= uiControllers.Length)
            {
                logger.Error("No UIController for Tab {0}", tabContainer.CurrentTab);
                return;
            }

            ICompetitionUC newUIController = uiControllers[tabContainer.CurrentTab];

            if (currentUIController != null)
            {
                currentUIController.Hide();
            }

            currentUIController = newUIController;

            if (currentUIController == null)
            {
                logger.Error("No UIController for Tab {0}", tabContainer.CurrentTab);
                return;
            }

            currentUIController.Show();
        }


        /// <summary>
        /// For each of the five panels, the target transitions in and any other active panel
        /// transitions out and is deactivated in its callback. The tooltip and global leaderboard
        /// are not touched.
        /// </summary>
        public void SetActiveContent(GameObject targetContent)
        {
            // If targetContent is null collapse all
            if (targetContent == TaskContent.gameObject)
            {
                TaskContent.menuTransition.TransitionIn(null);
            }
            else if (TaskContent.gameObject.activeSelf)
            {
                this.TaskContent.menuTransition.TransitionOut(() =>
                {
                    TaskContent.gameObject.SetActive(false);
                });
            }

            if (targetContent == ClanStandings.gameObject)
            {
                this.ClanStandings.menuTransition.TransitionIn(null);
            }
            else if (ClanStandings.gameObject.activeSelf)
            {
                this.ClanStandings.menuTransition.TransitionOut(() =>
                {
                    ClanStandings.gameObject.SetActive(false);
                });
            }

            if (targetContent == LeagueContent.gameObject)
            {
                this.LeagueContent.menuTransition.TransitionIn(null);
            }
            else if (LeagueContent.gameObject.activeSelf)
            {
                this.LeagueContent.menuTransition.TransitionOut(() =>
                {
                    LeagueContent.gameObject.SetActive(false);
                });
            }

            if (targetContent == RewardContent.gameObject)
            {
                this.RewardContent.menuTransition.TransitionIn(null);
            }
            else if (RewardContent.gameObject.activeSelf)
            {
                this.RewardContent.menuTransition.TransitionOut(() =>
                {
                    RewardContent.gameObject.SetActive(false);
                });
            }

            if (targetContent == ClanLeaderboard.gameObject)
            {
                this.ClanLeaderboard.menuTransition.TransitionIn(null);
            }
            else if (ClanLeaderboard.gameObject.activeSelf)
            {
                this.ClanLeaderboard.menuTransition.TransitionOut(() =>
                {
                    ClanLeaderboard.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Until league rewards are collected, the flow opens standings; after that, it opens the
        /// rewards tab.
        /// </summary>
        public int GetTabForCompetitionEndFlow()
        {
            CompetitionDataManager compMan = CompetitionDataManager.Instance;

            // check what the user passed, he should be able to collect those rewards
            if (!compMan.State.CollectedLeagueRewards)
            {
                return STANDINGS_TAB;
            }

            return REWARD_TAB;
        }

        #region IEventHandler 

        /// <summary>
        /// Shared by all instances; used for missing-controller errors.
        /// </summary>
        private static gs.log.Logger logger = LoggerFactory.GetLogger<CompetitionVH>();

        /// <summary>
        /// On competition end, the end-flow tab is selected, and the tab-click logic below is
        /// skipped.
        /// </summary>
        public void HandleEvent(String eventType, object eventData)
        {
            switch (eventType)
            {
                case "SOCIAL_TAB_CLICKED":
                case "CLAN_COMP_COMPETITION_ENDED":
                    {
                        // if CLAN_COMP_COMPETITION_ENDED is picked up, tabs should change and UI refreshed
                        if (eventType == "CLAN_COMP_COMPETITION_ENDED")
                        {
                            TabContainer.SelectTab(GetTabForCompetitionEndFlow(), true);
                            break;
                        }

                        // The clicked tab is read from tabContainer.CurrentTab, not from
                        // eventData. The current controller may take the click and return a
                        // replacement tab through the ref value; if it does not, the controller is
                        // swapped.
                        int eventTabIndex = tabContainer.CurrentTab;
                        int newTabIndex = -1;
                        if (currentUIController != null && currentUIController.HandlesTabClick(eventTabIndex, ref newTabIndex))
                        {
                            // change the tab for the user
                            if (tabContainer.CurrentTab != newTabIndex)
                            {
                                tabContainer.SelectTab(newTabIndex, false);
                            }
                        }
                        else
                        {
                            this.UpdateUIController();
                        }
                        break;
                    }
                // The start event is subscribed to in Show but causes no action here.
                case "CLAN_COMP_COMPETITION_STARTED":
                    break;
                default:
                    break;
            }
        }

        #endregion IEventHandler
    }
}
