/*
 * Runs the league tab of the competition screen. It lists the league definitions with the player's
 * current league, shows league info tooltips, opens the global leaderboard, and opens a clan's
 * info panel when a leaderboard row is pressed. Show subscribes three global events and redraws;
 * Hide tears down any open clan panel and unsubscribes the same events. While the clan panel is
 * open, the competition view's SOCIAL_TAB_CLICKED subscription is removed, and OnClanInfoHidden
 * restores it when the panel completes or is torn down.
 */
namespace Kitty.Social
{
    using Core;
    using Kitty.GameStates;
    using Kitty.Managers;
    using Kitty.Social.Competitions;
    using UnityEngine;

    public class LeagueContentUC : ICompetitionUC, IEventHandler
    {
        #region Fields

        private CompetitionVH competitionVH;
        private LeagueContentVH leagueVH;
        /// <summary>
        /// Clan panel created on the first leaderboard row press and reused after that; null while
        /// none exists.
        /// </summary>
        private ClanVH clanInfo;

        #endregion Fields

        #region Constructors

        public LeagueContentUC()
        {
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            this.competitionVH = null;
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            // The social tab subscription is restored before the panel is disposed and destroyed.
            // The field is then cleared so a later press creates a fresh panel.
            if (this.clanInfo != null)
            {
                this.OnClanInfoHidden();
                this.clanInfo.Dispose();
                GameObject.Destroy(this.clanInfo.gameObject);
                this.clanInfo = null;
            }
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_LEADERBOARD_VIEW_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_LEAGUE_INFO_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_OPEN_LEADERBOARD_PRESSED", this);
            this.competitionVH.SetActiveContent(null);
        }

        public void HandleEvent(string eventType, object eventData)
        {
            switch (eventType)
            {
                case "CLAN_COMP_OPEN_LEADERBOARD_PRESSED":
                    CompetitionDataManager manager = CompetitionDataManager.Instance;
                    manager.GetGlobalLeaderboard((Leaderboard leaderboard) =>
                    {
                        // The leaderboard arrives asynchronously and is shown only if the league
                        // content is still active when it comes back.
                        if (this.leagueVH.gameObject.activeSelf)
                        {
                            this.competitionVH.GlobalLeaderboard.Show(leaderboard);
                        }
                    });
                    break;

                case "CLAN_COMP_LEAGUE_INFO_PRESSED":
                    LeagueInfoVH leagueInfo = (LeagueInfoVH)eventData;
                    // eventData must be a LeagueInfoVH whose LeagueId is a key of LeagueDefs.
                    this.competitionVH.Tooltip.UpdateForLeagueInfo(ClanDataManager.LeagueDefs[leagueInfo.LeagueId], leagueInfo.ToolTipPosition);
                    break;

                case "CLAN_COMP_LEADERBOARD_VIEW_PRESSED":
                    string clanId = (string)eventData;
                    // A null or empty clan id is ignored.
                    if (!string.IsNullOrEmpty(clanId))
                    {
                        // The competition view stops receiving SOCIAL_TAB_CLICKED while the clan
                        // panel is open; OnClanInfoHidden, passed as the panel's completion
                        // callback, subscribes it again.
                        GlobalEventDispatcher.Unsubscribe("SOCIAL_TAB_CLICKED", this.competitionVH);
                        PropertyContainer properties = new PropertyContainer();
                        properties.Add("clanid", clanId);
                        if (this.clanInfo == null)
                        {
                            this.clanInfo = ClanVH.CreateClanVH(KittyGameStateController.Instance.OverlayContainer);
                        }
                        this.clanInfo.Show(ClanVH.ClanVHStates.ClanInfo, 0, properties, OnComplete: this.OnClanInfoHidden);
                    }
                    break;
            }
        }

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
            this.leagueVH = competitionVH.LeagueContent;
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public void Show()
        {
            GlobalEventDispatcher.Subscribe("CLAN_COMP_OPEN_LEADERBOARD_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_LEAGUE_INFO_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_LEADERBOARD_VIEW_PRESSED", this, true);
            this.competitionVH.SetActiveContent(this.leagueVH.gameObject);
            this.UpdateView();
        }

        public void Update()
        {
        }

        public void UpdateView()
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            this.leagueVH.UpdateView(ClanDataManager.LeagueDefs, manager.ClientLeagueId);
        }

        /// <summary>
        /// Handles the tab click.
        /// </summary>
        /// <returns><c>true</c>, if tab click was handled, <c>false</c> otherwise.</returns>
        /// <param name="tabIndex">Tab index.</param>
        /// <param name="targetTab">Target tab.</param>
        public bool HandlesTabClick(int tabIndex, ref int targetTab)
        {
            // Returns false without changing targetTab, so this tab never rejects a click.
            return false;
        }

        private void OnClanInfoHidden()
        {
            // Called from Hide and as the panel's completion callback, so it can run more than
            // once; it removes any existing subscription before adding it back.
            GlobalEventDispatcher.Unsubscribe("SOCIAL_TAB_CLICKED", this.competitionVH);
            GlobalEventDispatcher.Subscribe("SOCIAL_TAB_CLICKED", this.competitionVH, true);
        }

        #endregion Methods
    }
}
