/*
 * Authentication and achievement contract; Authenticate and ReportAchievementProgress both return
 * IAsyncTask.
 */
using Core.AsyncTasks;

namespace Kitty.GameServices
{
    public interface IGameServicesManager
    {
        bool Authenticated { get; }
        IAsyncTask Authenticate();
        void ShowAchievementsUI();
        IAsyncTask ReportAchievementProgress(string id, double progress);
    }
}
