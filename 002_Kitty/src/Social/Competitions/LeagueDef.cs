using gs.data;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// One league from config "leagues.&lt;id&gt;"; the last character of the id orders the leagues.
    /// </summary>
    public class LeagueDef
    {
        public LeagueDef(string id, object config)
        {
            LeagueId = id;
            LeagueNameId = Data.Get<string>(config, "leaguenameid");
            LeagueIconId = Data.Get<string>(config, "leagueiconid");
            TaskCount = Data.Get<int>(config, "taskcount");
            CheckpointCount = Data.Get<int>(config, "checkpointcount");
        }

        public string LeagueId { get; private set; }
        public string LeagueNameId { get; private set; }
        public string LeagueIconId { get; private set; }
        public int TaskCount { get; private set; }
        public int CheckpointCount { get; private set; }
    }
}
