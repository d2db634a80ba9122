namespace Kitty.Social
{
    /// <summary>
    /// Controller of one competition hub tab. HandlesTabClick returns true when it refuses the
    /// click, with the tab to go back to in targetTab.
    /// </summary>
    public interface ICompetitionUC
    {
        void Init(CompetitionVH competitionVH);
        void Show();
        void Hide();
        void Dispose();
        void Update();
        bool HandlesTabClick(int tabIndex, ref int targetTab);
    }
}
