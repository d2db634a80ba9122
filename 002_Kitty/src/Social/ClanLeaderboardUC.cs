/*
 * Shows the clan's standings inside the competition screen. Init takes the leaderboard view from
 * the shared CompetitionVH, Show makes it the active content and refreshes it, and Hide clears the
 * active content. Each refresh first requests contact info for every player in the cached
 * leaderboard entries. The view is redrawn only when that request completes, so the rows are built
 * after the contact lookup has finished.
 */
namespace Kitty.Social
{
    using Core;
    using Core.AsyncTasks;
    using Kitty.Managers;
    using Kitty.Social.Competitions;
    using Kitty.Social.Contacts;
    using System.Collections.Generic;
    using System.Linq;

    public class ClanLeaderboardUC : ICompetitionUC, IEventHandler
    {
        #region Fields

        private CompetitionVH competitionVH;
        private ClanLeaderboardVH leaderboardVH;

        #endregion Fields

        #region Constructors

        public ClanLeaderboardUC()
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
            this.competitionVH.SetActiveContent(null);
        }

        public void HandleEvent(string eventType, object eventData)
        {
            switch (eventType)
            {
            }
        }

        /// <summary>
        /// Handles the tab click.
        /// </summary>
        /// <returns><c>true</c>, if tab click was handled, <c>false</c> otherwise.</returns>
        /// <param name="tabIndex">Tab index.</param>
        /// <param name="targetTab">Target tab.</param>
        public bool HandlesTabClick(int tabIndex, ref int targetTab)
        {
            return false;
        }

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
            // Init must run before Show or Hide, because both use the stored views without a null
            // check.
            this.leaderboardVH = competitionVH.ClanLeaderboard;
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public void Show()
        {
            this.competitionVH.SetActiveContent(this.leaderboardVH.gameObject);
            this.UpdateView();
        }

        public void Update()
        {
        }

        public void UpdateView()
        {
            CompetitionDataManager data = CompetitionDataManager.Instance;
            List<LeaderboardEntryVO> vos = data.ClientClanLeaderboardVOs;
            // Builds one contact request covering the playerContact of every leaderboard entry;
            // the false flag is passed as given.
            ContactInfoRequest request = ContactsManager.CreateGetContactInfoRequest(vos.Select(x => x.playerContact), false);

            request.TaskCompleted += delegate (IAsyncTask task)
            {
                // The list is read again from the manager inside the callback rather than reusing
                // vos, so the view uses the list as it stands when the request finishes;
                // ClientLeagueId must be a key of LeagueDefs.
                this.leaderboardVH.UpdateView(data.ClientClanLeaderboardVOs, ClanDataManager.LeagueDefs[data.ClientLeagueId]);
            };
            request.StartTask();
        }

        #endregion Methods
    }
}
