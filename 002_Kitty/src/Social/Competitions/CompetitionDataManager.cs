using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using gs;
using gs.data;
using Kitty.AsyncTasks;
using Kitty.Managers;
using Kitty.Social.Clans;
using Kitty.Social.Contacts;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// The player's side of a competition: task choices, cooldown and which rewards are collected.
    /// </summary>
    public class CompetitionPlayerState
    {
        public Task[] TaskChoices = new Task[0];
        // Kept in the player's state ("competition.cooldown"), as the skip sets it here.
        public DateTime TaskCooldown
        {
            get { return DateUtils.FromTimestampMS(Data.Opt(GS.Api.State, "competition.cooldown", 0L)); }
            set { Data.Set(GS.Api.State, "competition.cooldown", DateUtils.ToTimestampMS(value)); }
        }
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

        public bool CompetitionStarted
        {
            get { return IsLoaded && CompetitionStartTime <= DateTime.UtcNow; }
        }

        public bool CompetitionEnded
        {
            get { return IsLoaded && CompetitionEndTime <= DateTime.UtcNow; }
        }

        // A competition can be entered (a task chosen) from its load until its end.
        public bool CompetitionReady
        {
            get { return IsLoaded && !CompetitionEnded; }
        }

        public CompetitionPlayerState State { get; private set; }

        public Task StartedTask { get; private set; }
        public int ClientTasksRemaining { get; private set; }
        public float TaskProgress { get; private set; }
        public bool HasClientOptedOut
        {
            get { return Data.Opt(GS.Api.State, "competition.optout", false); }
            set { Data.Set(GS.Api.State, "competition.optout", value); }
        }
        public bool BonusTaskComplete { get; private set; }
        public long SkipCooldownCost { get; private set; }

        public RewardGroupVO[] RewardGroupVOs { get; private set; }

        /// <summary>
        /// What the player's league gives at the end (config "clancomp.leaguerewards.&lt;league&gt;": [{id, amount}]).
        /// </summary>
        public LootEntry[] LeagueRewards { get; private set; }
        public List<LeaderboardEntryVO> ClientClanLeaderboardVOs { get; private set; }

        /// <summary>
        /// The player's group, best first.
        /// </summary>
        public List<LeaderboardEntry> GroupStandings { get; private set; }

        /// <summary>
        /// The player's clan's place in its group, from 1.
        /// </summary>
        public int ClientClanRank { get; private set; }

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
        /// Drops what is known and loads again: the current competition (pvp.getEvents: the first not yet over, else the
        /// last), then the player's group in it (pvp.getGroup). Without a connection or a clan nothing is loaded.
        /// </summary>
        public void Reset()
        {
            loads++;
            IsLoaded = false;
            IsLoading = false;
            State = new CompetitionPlayerState();
            StartedTask = null;
            taskCount = 0;
            RewardGroupVOs = new RewardGroupVO[0];
            LeagueRewards = new LootEntry[0];
            ClientClanLeaderboardVOs = new List<LeaderboardEntryVO>();
            GroupStandings = new List<LeaderboardEntry>();
            if (GS.GetAPI() == null || GS.Api.pvp == null || GS.Api.ClanManager.currentClan == null)
            {
                return;
            }
            IsLoading = true;
            GS.Api.pvp.getEvents(events =>
            {
                List<object> all = Data.Opt(events, "events", new List<object>());
                object current = all.FirstOrDefault(e => Data.Opt(e, "end", 0L) > DateUtils.ToTimestampMS(DateTime.UtcNow)) ?? all.LastOrDefault();
                if (current == null)
                {
                    IsLoading = false;
                    return;
                }
                eventId = Data.Get<string>(current, "id");
                CompetitionStartTime = DateUtils.FromTimestampMS(Data.Opt(current, "start", 0L));
                CompetitionEndTime = DateUtils.FromTimestampMS(Data.Opt(current, "end", 0L));
                NextCompetitionStartTime = DateUtils.FromTimestampMS(Data.Opt(current, "nextStart", 0L));
                GS.Api.pvp.getGroup(eventId, OnGroup, error => IsLoading = false);
            }, error => IsLoading = false);
        }

        private string eventId;
        private int taskCount;
        // Counts the loads, so the timers of an earlier load send nothing.
        private int loads;

        private object Settings
        {
            get { return Data.Opt<object>(KittyDataManager.Config, "clancomp"); }
        }

        private void OnGroup(IDictionary<string, object> group)
        {
            ClientLeagueId = Data.Get<string>(group, "league");
            ClientRewardsReady = Data.Opt(group, "rewardsReady", false) && !Data.Opt(GS.Api.State, "competition.finalized." + eventId, false);
            ClientClanScore = Data.Opt(Data.Opt(group, "clans", new List<object>()).FirstOrDefault(c => Data.Opt<string>(c, "clanId") == GS.Api.ClanManager.currentClan.id), "score", 0);
            ClientClanRank = Data.Opt(Data.Opt(group, "clans", new List<object>()).FirstOrDefault(c => Data.Opt<string>(c, "clanId") == GS.Api.ClanManager.currentClan.id), "rank", 0);
            GroupStandings = Data.Opt(group, "clans", new List<object>()).Select(c =>
            {
                ClientClanManager.SetClan(Data.Get<IDictionary<string, object>>(c, "clan"));
                return new LeaderboardEntry { ClanId = Data.Get<string>(c, "clanId"), Points = new LeaderboardEntry.Score { Points = Data.Opt(c, "score", 0) } };
            }).ToList();
            ClientClanLeaderboardVOs = Data.Opt(group, "members", new List<object>())
                .Select(m => new LeaderboardEntryVO { playerContact = ContactsManager.GetContactById(Data.Get<string>(m, "userId")), points = Data.Opt(m, "points", 0) })
                .OrderByDescending(m => m.points).ToList();
            ClientTasksRemaining = ClanDataManager.LeagueDefs[ClientLeagueId].TaskCount - Data.Opt(GS.Api.State, "competition.tasks." + eventId, 0);
            BonusTaskComplete = Data.Opt(GS.Api.State, "competition.bonus." + eventId, false);
            SkipCooldownCost = Data.Opt(Settings, "skipcooldowncost", 0L);
            // Config "clancomp.rewardgroups.<league>": [{requiredscore, unlocked, unlockedleagueid, entries: [{guid,
            // displaynameid, descriptionid, reward: {id, amount}}]}], reachable groups first.
            RewardGroupVOs = Data.Opt(Settings, "rewardgroups." + ClientLeagueId, new List<object>()).Select(g => new RewardGroupVO
            {
                requiredScore = Data.Opt(g, "requiredscore", 0),
                unlocked = Data.Opt(g, "unlocked", true),
                unlockedLeagueId = Data.Opt<string>(g, "unlockedleagueid"),
                entries = Data.Opt(g, "entries", new List<object>()).Select(e => new RewardEntryVO
                {
                    Guid = Data.Get<string>(e, "guid"), DisplayNameId = Data.Get<string>(e, "displaynameid"), DescriptionId = Data.Get<string>(e, "descriptionid"),
                    Reward = new LootEntry { Id = Data.Get<string>(e, "reward.id"), Amount = Data.Get<int>(e, "reward.amount") }
                }).ToArray()
            }).ToArray();
            LeagueRewards = Data.Opt(Settings, "leaguerewards." + ClientLeagueId, new List<object>())
                .Select(r => new LootEntry { Id = Data.Get<string>(r, "id"), Amount = Data.Get<int>(r, "amount") }).ToArray();
            object saved = Data.Opt<object>(GS.Api.State, "competition.player." + eventId);
            if (saved == null)
            {
                NewChoices();
            }
            else
            {
                taskCount = Data.Opt(saved, "count", 0);
                State.TaskChoices = Data.Opt(saved, "choices", new List<object>()).Select(t => new Task(t)).ToArray();
                object started = Data.Opt<object>(saved, "started");
                StartedTask = started == null ? null : new Task(started);
                TaskProgress = Data.Opt(saved, "progress", 0f);
                State.CollectedLeagueRewards = Data.Opt(saved, "league", false);
                State.CollectedCheckpointRewards = Data.Opt(saved, "checkpoint", false);
            }
            IsLoading = false;
            IsLoaded = true;
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_MANAGER_RELOADED");
            DispatchAt(CompetitionStartTime, "CLAN_COMP_COMPETITION_STARTED");
            DispatchAt(CompetitionEndTime, "CLAN_COMP_COMPETITION_ENDED");
        }

        // The event is sent when the time passes (once, while the game runs), unless the manager has loaded again since.
        private void DispatchAt(DateTime time, string eventType)
        {
            double seconds = (time - DateTime.UtcNow).TotalSeconds;
            if (seconds > 0 && seconds < int.MaxValue)
            {
                int load = loads;
                DelayedCallController.DelayCall((float)seconds, () =>
                {
                    if (!IsLoaded || loads != load)
                    {
                        return;
                    }
                    // The delay counts game time and the server's end is on the clock, so the clock is read again.
                    if (DateTime.UtcNow < time)
                    {
                        DispatchAt(time, eventType);
                    }
                    else if (eventType == "CLAN_COMP_COMPETITION_ENDED")
                    {
                        // The ended group holds the final standings and the rewards, so it is read before the end is told.
                        GS.Api.pvp.getGroup(eventId, group => { OnGroup(group); GlobalEventDispatcher.DispatchEvent(eventType); }, error => GlobalEventDispatcher.DispatchEvent(eventType));
                    }
                    else
                    {
                        GlobalEventDispatcher.DispatchEvent(eventType);
                    }
                }, true);
            }
        }

        /// <summary>
        /// The next "taskchoices" regular task defs in turn, each with "buckets" crates of "bucketsize" items.
        /// </summary>
        private void NewChoices()
        {
            List<TaskDef> defs = ClanDataManager.TaskDefs.Where(d => d.Difficulty != TaskDifficulty.Bonus).ToList();
            int first = taskCount;
            State.TaskChoices = Enumerable.Range(0, Math.Min(Data.Opt(Settings, "taskchoices", 3), defs.Count))
                .Select(i => NewTask(defs[(first + i) % defs.Count])).ToArray();
            Save();
        }

        /// <summary>
        /// The player's progress in the competition is kept in the player's state ("competition.player.&lt;eventId&gt;")
        /// and read back on the next load.
        /// </summary>
        private void Save()
        {
            Data.Set(GS.Api.State, "competition.player." + eventId, Data.Obj("count", taskCount, "choices", State.TaskChoices.Select(ToData).ToList(),
                "started", StartedTask == null ? null : ToData(StartedTask), "progress", TaskProgress,
                "league", State.CollectedLeagueRewards, "checkpoint", State.CollectedCheckpointRewards));
        }

        private static object ToData(Task task)
        {
            return Data.Obj("id", task.Id, "defId", task.DefId, "totalSize", task.TotalSize, "startedTs", DateUtils.ToTimestampMS(task.StartedTs),
                "buckets", task.BucketStates.Select(b => (object)Data.Obj("size", b.Size, "filledBy", b.FilledBy)).ToList());
        }

        private Task NewTask(TaskDef def)
        {
            int size = Data.Opt(Settings, "bucketsize", 1);
            int buckets = Data.Opt(Settings, "buckets", 1);
            return new Task(Data.Obj("id", "task-" + (++taskCount), "defId", def.Id, "totalSize", size * buckets,
                "buckets", Enumerable.Repeat((object)Data.Obj("size", size), buckets).ToList()));
        }

        private void StartCooldown()
        {
            State.TaskCooldown = DateTime.UtcNow + TimeUtils.FormattedTimeToTimeSpan(Data.Opt<string>(Settings, "cooldown"));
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
            Save();
            onComplete();
        }

        /// <summary>
        /// Drops the started task; a regular one starts the cooldown.
        /// </summary>
        public void AbortTasks(Action onComplete)
        {
            if (StartedTask != null && StartedTask.Def.Difficulty != TaskDifficulty.Bonus)
            {
                StartCooldown();
            }
            StartedTask = null;
            Save();
            onComplete();
        }

        /// <summary>
        /// Adds the task's points to the player's points for the competition and reports them (pvp.updateScore, which
        /// answers the clan's new score); a regular task counts down the remaining ones, starts the cooldown and brings
        /// new choices.
        /// </summary>
        public void CompleteTask(Action onComplete)
        {
            Task task = StartedTask;
            StartedTask = null;
            Data.Set(GS.Api.State, "competition.points." + eventId, Data.Opt(GS.Api.State, "competition.points." + eventId, 0) + ClanDataManager.GetTaskPoints(task.DefId));
            if (task.Def.Difficulty == TaskDifficulty.Bonus)
            {
                BonusTaskComplete = true;
                Data.Set(GS.Api.State, "competition.bonus." + eventId, true);
            }
            else
            {
                Data.Set(GS.Api.State, "competition.tasks." + eventId, Data.Opt(GS.Api.State, "competition.tasks." + eventId, 0) + 1);
                ClientTasksRemaining--;
                StartCooldown();
                NewChoices();
            }
            Save();
            GS.Api.pvp.updateScore(eventId, reply =>
            {
                ClientClanScore = Data.Opt(reply, "score", ClientClanScore);
                onComplete();
            }, error => onComplete());
        }

        public void StartBonusTask(Action onComplete)
        {
            TaskDef bonus = ClanDataManager.TaskDefs.FirstOrDefault(d => d.Difficulty == TaskDifficulty.Bonus);
            if (bonus != null && StartedTask == null)
            {
                StartTask(NewTask(bonus), onComplete);
                return;
            }
            onComplete();
        }

        /// <summary>
        /// Uses the crate's items from the inventory and marks it filled by the player.
        /// </summary>
        public void FillBucket(int bucketIndex, Action onComplete)
        {
            TaskBucket bucket = StartedTask.BucketStates[bucketIndex];
            InventoryManager.AddLootInventoryItem(StartedTask.Def.Bucket.Argument, -bucket.Size, "ClanComp", "FillBucket", StartedTask.DefId).Apply();
            bucket.FilledBy = ServerIdentityManager.ClientIdentity;
            TaskProgress = StartedTask.BucketStates.Where(b => b.FilledBy != null).Sum(b => b.Size);
            Save();
            onComplete();
        }

        public void TrashTasks()
        {
            NewChoices();
        }

        /// <summary>
        /// The league result's bonus: claims the competition's rewards (pvp.claimReward) and adds what the reply lists.
        /// </summary>
        public void ClaimLeagueRewards(Action onComplete)
        {
            GS.Api.pvp.claimReward(eventId, reply =>
            {
                foreach (object reward in Data.Opt(reply, "rewards", new List<object>()))
                {
                    InventoryManager.AddLootInventoryItem(Data.Get<string>(reward, "id"), Data.Opt(reward, "amount", 0), "ClanComp", "Claim", eventId).Apply();
                }
                State.CollectedLeagueRewards = true;
                Save();
                onComplete();
            }, error => onComplete());
        }

        /// <summary>
        /// Adds the chosen checkpoint entries' rewards.
        /// </summary>
        public void ClaimCheckpointRewards(List<RewardEntryVO> entries)
        {
            foreach (RewardEntryVO entry in entries)
            {
                InventoryManager.AddLootInventoryItem(entry.Reward.Id, entry.Reward.Amount, "ClanComp", "Claim", entry.Guid).Apply();
            }
            State.CollectedCheckpointRewards = true;
            Save();
        }

        /// <summary>
        /// Done with the ended competition's rewards: the player's state remembers it, so they are not offered again.
        /// </summary>
        public void FinalizeState()
        {
            ClientRewardsReady = false;
            Data.Set(GS.Api.State, "competition.finalized." + eventId, true);
        }

        /// <summary>
        /// Op "GetGlobalLeaderboard", reply {"entries": [{clanId, points, clan}]} top first; each clan is set on its proxy.
        /// </summary>
        public void GetGlobalLeaderboard(Action<Leaderboard> onComplete)
        {
            NamedAsyncOpTask op = new NamedAsyncOpTask("GetGlobalLeaderboard", null);
            op.OperationSucceeded += (IDictionary<string, object> reply) =>
            {
                List<object> entries = Data.Opt(reply, "entries", new List<object>());
                foreach (object entry in entries)
                {
                    ClientClanManager.SetClan(Data.Get<IDictionary<string, object>>(entry, "clan"));
                }
                onComplete(new Leaderboard
                {
                    Entries = entries.Select(e => new LeaderboardEntry { ClanId = Data.Get<string>(e, "clanId"), Points = new LeaderboardEntry.Score { Points = Data.Opt(e, "points", 0) } }).ToArray()
                });
            };
            op.StartTask();
        }
    }
}
