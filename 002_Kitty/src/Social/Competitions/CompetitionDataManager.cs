using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.AsyncTasks;
using Kitty.Managers;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// The player's side of a competition: task choices, cooldown and which rewards are collected.
    /// </summary>
    public class CompetitionPlayerState
    {
        public Task[] TaskChoices = new Task[0];
        public DateTime TaskCooldown { get; set; }
        public bool CollectedLeagueRewards;
        public bool CollectedCheckpointRewards;
    }

    /// <summary>
    /// The running competition, the player's clan in it and the player's tasks. Each task action
    /// calls back once the data has changed.
    /// </summary>
    public class CompetitionDataManager
    {
        private static CompetitionDataManager instance;

        public static CompetitionDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompetitionDataManager();
                }
                return instance;
            }
        }

        public bool IsLoaded { get; private set; }
        public bool IsLoading { get; private set; }

        public int ClientClanScore { get; private set; }
        public string ClientLeagueId { get; private set; }
        public bool ClientRewardsReady { get; private set; }
        public DateTime CompetitionStartTime { get; private set; }
        public DateTime CompetitionEndTime { get; private set; }
        public DateTime NextCompetitionStartTime { get; private set; }
        public bool CompetitionReady { get; private set; }

        public bool CompetitionStarted
        {
            get { return IsLoaded && CompetitionStartTime <= DateTime.UtcNow; }
        }

        public bool CompetitionEnded
        {
            get { return IsLoaded && CompetitionEndTime <= DateTime.UtcNow; }
        }

        public CompetitionPlayerState State { get; private set; }

        public Task StartedTask { get; private set; }
        public int ClientTasksRemaining { get; private set; }
        public float TaskProgress { get; private set; }
        public bool HasClientOptedOut { get; set; }
        public bool BonusTaskComplete { get; private set; }
        public long SkipCooldownCost { get; private set; }

        public RewardGroupVO[] RewardGroupVOs { get; private set; }
        public List<LeaderboardEntryVO> ClientClanLeaderboardVOs { get; private set; }

        private CompetitionDataManager()
        {
            Reset();
        }

        public bool StartedTaskIsExpired
        {
            get { return StartedTask != null && StartedTask.Def.Duration.Ticks > 0 && StartedTask.StartedTs + StartedTask.Def.Duration <= DateTime.UtcNow; }
        }

        public bool StartedTaskIsComplete
        {
            get
            {
                if (StartedTask == null)
                {
                    return false;
                }
                if (StartedTask.Def.Type == TaskType.TurnIn)
                {
                    return StartedTask.BucketStates.All(b => b.Size == -1 || !string.IsNullOrEmpty(b.FilledBy));
                }
                return TaskProgress >= StartedTask.TotalSize;
            }
        }

        public bool PlayerOnTaskCooldown
        {
            get { return State.TaskCooldown > DateTime.UtcNow; }
        }

        public bool ReadyToCollectCheckpointRewards
        {
            get { return CompetitionEnded && ClientRewardsReady && !State.CollectedCheckpointRewards; }
        }

        /// <summary>
        /// Drops what is known; the hub stays closed until the data is loaded again.
        /// </summary>
        public void Reset()
        {
            IsLoaded = false;
            IsLoading = false;
            State = new CompetitionPlayerState();
            StartedTask = null;
            RewardGroupVOs = new RewardGroupVO[0];
            ClientClanLeaderboardVOs = new List<LeaderboardEntryVO>();
        }

        /// <summary>
        /// The choices are the instances of State.TaskChoices, so a pressed card is found there.
        /// </summary>
        public Task[] GetTaskChoices()
        {
            return State.TaskChoices;
        }

        public void StartTask(Task task, Action onComplete)
        {
            StartedTask = task;
            StartedTask.StartedTs = DateTime.UtcNow;
            TaskProgress = 0;
            onComplete();
        }

        public void AbortTasks(Action onComplete)
        {
            StartedTask = null;
            onComplete();
        }

        public void CompleteTask(Action onComplete)
        {
            ClientClanScore += ClanDataManager.GetTaskPoints(StartedTask.DefId);
            if (StartedTask.Def.Difficulty == TaskDifficulty.Bonus)
            {
                BonusTaskComplete = true;
            }
            else
            {
                ClientTasksRemaining--;
            }
            StartedTask = null;
            onComplete();
        }

        public void StartBonusTask(Action onComplete)
        {
            onComplete();
        }

        public void FillBucket(int bucketIndex, Action onComplete)
        {
            StartedTask.BucketStates[bucketIndex].FilledBy = ServerIdentityManager.ClientIdentity;
            onComplete();
        }

        public void TrashTasks()
        {
            State.TaskChoices = new Task[0];
        }

        public void ClaimCheckpointRewards(List<RewardEntryVO> entries)
        {
            State.CollectedCheckpointRewards = true;
        }

        public void FinalizeState()
        {
        }

        /// <summary>
        /// Op "GetGlobalLeaderboard", reply {"entries": [{clanId, points}]} top first.
        /// </summary>
        public void GetGlobalLeaderboard(Action<Leaderboard> onComplete)
        {
            NamedAsyncOpTask op = new NamedAsyncOpTask("GetGlobalLeaderboard", null);
            op.OperationSucceeded += (IDictionary<string, object> reply) =>
            {
                onComplete(new Leaderboard
                {
                    Entries = Data.Opt(reply, "entries", new List<object>())
                        .Select(e => new LeaderboardEntry { ClanId = Data.Get<string>(e, "clanId"), Points = new LeaderboardEntry.Score { Points = Data.Opt(e, "points", 0) } })
                        .ToArray()
                });
            };
            op.StartTask();
        }
    }
}
