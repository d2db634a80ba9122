namespace Kitty.Social
{
    /// <summary>
    /// Controller for the standings tab (the group's clans ranked by score).
    /// </summary>
    public class StandingsUC : ICompetitionUC
    {
        private CompetitionVH competitionVH;

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
        }

        public void Show()
        {
            competitionVH.SetActiveContent(competitionVH.ClanStandings.gameObject);
        }

        public void Hide()
        {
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
    }
}
