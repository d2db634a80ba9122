using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using gs.data;
using Kitty.Managers;

namespace Kitty.Social.Competitions
{
    public enum TaskType
    {
        TurnIn,
        Progress
    }

    public enum TaskDifficulty
    {
        Normal,
        Bonus
    }

    /// <summary>
    /// A competition task kind from config "clancomptasks.&lt;id&gt;". Duration is a TimeUtils span,
    /// empty for no limit; the name and description are language keys.
    /// </summary>
    public class TaskDef
    {
        public class BucketDef
        {
            public string Argument;
        }

        public TaskDef(string id, object config)
        {
            Id = id;
            Type = Data.Get<TaskType>(config, "type");
            Difficulty = Data.Opt(config, "difficulty", TaskDifficulty.Normal);
            Bucket = new BucketDef { Argument = Data.Opt<string>(config, "bucket.argument") };
            Duration = TimeUtils.FormattedTimeToTimeSpan(Data.Opt<string>(config, "duration"));
            NameId = Data.Get<string>(config, "nameid");
            IconId = Data.Get<string>(config, "iconid");
            Points = Data.Get<int>(config, "points");
            DescriptionId = Data.Get<string>(config, "descriptionid");
        }

        public string Id { get; private set; }
        public TaskType Type { get; private set; }
        public TaskDifficulty Difficulty { get; private set; }
        public BucketDef Bucket { get; private set; }
        public TimeSpan Duration { get; private set; }
        public string NameId { get; private set; }
        public string IconId { get; private set; }
        public int Points { get; private set; }
        public string DescriptionId { get; private set; }
    }

    /// <summary>
    /// One crate of a turn-in task; Size -1 means unused, FilledBy the user who filled it.
    /// </summary>
    public class TaskBucket
    {
        public int Size;
        public string FilledBy;
    }

    /// <summary>
    /// A task instance: {id, defId, buckets: [{size, filledBy}], totalSize, startedTs (ms UTC)}.
    /// </summary>
    public class Task
    {
        public Task(object data)
        {
            Id = Data.Get<string>(data, "id");
            DefId = Data.Get<string>(data, "defId");
            BucketStates = Data.Opt(data, "buckets", new List<object>())
                .Select(b => new TaskBucket { Size = Data.Opt(b, "size", -1), FilledBy = Data.Opt<string>(b, "filledBy") })
                .ToArray();
            TotalSize = Data.Opt(data, "totalSize", 0);
            StartedTs = DateUtils.FromTimestampMS(Data.Opt(data, "startedTs", 0L));
        }

        public string Id { get; private set; }
        public string DefId { get; private set; }
        public TaskBucket[] BucketStates { get; private set; }
        public int TotalSize { get; private set; }
        public DateTime StartedTs { get; set; }

        public TaskDef Def
        {
            get { return ClanDataManager.GetTaskDef(DefId); }
        }
    }
}
