/*
 * Drives the standings tab between Show and Hide, subscribing to the league result's claim and
 * dismiss events only while the tab is shown. Every redraw reads fresh data from
 * CompetitionDataManager.Instance and passes it to the standings panel. Init must supply the
 * competition view before Show, and after Dispose the claim callback does nothing.
 */
using Core;
using Kitty.Social.Competitions;

namespace Kitty.Social
{
    /// <summary>
    /// Controller for the standings tab (the group's clans ranked by score). After the end, until the league rewards
    /// are collected, the league result shows over it: claiming collects them and moves on to the rewards tab;
    /// dismissing hides the result.
    /// </summary>
    public class StandingsUC : ICompetitionUC, IEventHandler
    {
        private CompetitionVH competitionVH;

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
        }

        public void Show()
        {
            GlobalEventDispatcher.Subscribe("CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED", this, true);
            competitionVH.SetActiveContent(competitionVH.ClanStandings.gameObject);
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            // The result overlay shows once rewards are ready and the league rewards are not yet
            // collected. For example, ready rewards with CollectedLeagueRewards false show it;
            // after collection they hide it.
            UpdateView(manager.ClientRewardsReady && !manager.State.CollectedLeagueRewards);
        }

        public void Hide()
        {
            // Unsubscribing on Hide keeps presses from other tabs' panels, or from a hidden panel,
            // from reaching this controller.
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED", this);
            competitionVH.SetActiveContent(null);
        }

        public void Dispose()
        {
            competitionVH = null;
        }

        public void Update()
        {
        }

        public bool HandlesTabClick(int tabIndex, ref int targetTab)
        {
            return false;
        }

        public void HandleEvent(string eventType, object eventData)
        {
            switch (eventType)
            {
                case "CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED":
                    // The claim is asynchronous. The null check covers a controller disposed
                    // before the reply arrives.
                    CompetitionDataManager.Instance.ClaimLeagueRewards(() =>
                    {
                        if (competitionVH != null)
                        {
                            // After claiming, the view moves to whichever tab the competition's
                            // end flow calls for.
                            competitionVH.TabContainer.SelectTab(competitionVH.GetTabForCompetitionEndFlow(), true);
                        }
                    });
                    break;
                case "CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED":
                    // Dismissing only redraws without the overlay. Nothing is collected, so the
                    // next Show brings the overlay back.
                    UpdateView(false);
                    break;
            }
        }

        private void UpdateView(bool showLeagueResult)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            // The panel gets every value on each call, including the ended flag that picks the
            // header title.
            competitionVH.ClanStandings.UpdateView(manager.GroupStandings, showLeagueResult, manager.ClientClanRank, manager.CompetitionEnded, manager.RewardGroupVOs, manager.LeagueRewards);
        }
    }
}
