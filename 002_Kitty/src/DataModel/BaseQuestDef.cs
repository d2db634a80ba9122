using System.Collections.Generic;
using gs.data;

namespace Kitty.DataModel
{
	/// <summary>
	/// A quest: completion requirements (each a tracked action count and its target) and rewards.
	/// </summary>
	public class BaseQuestDef
	{
		/// <summary>
		/// Values rise with progress; the player state keeps them as ints.
		/// </summary>
		public enum State
		{
			Inactive,
			InProgress,
			ReadyToClaim,
			RewardClaimed
		}

		public class CompletionReqDef
		{
			public CompletionReqDef(IDictionary<string, object> config)
			{
				Id = Data.Get<string>(config, "id");
				Target = Data.Get<int>(config, "target");
			}

			/// <summary>
			/// The ActionTracker path whose count is the progress.
			/// </summary>
			public string Id { get; private set; }
			public int Target { get; private set; }
		}

		public class RewardDef
		{
			public RewardDef(IDictionary<string, object> config)
			{
				Type = Data.Get<string>(config, "type");
				Value = Data.Get<int>(config, "value");
			}

			/// <summary>
			/// The item id.
			/// </summary>
			public string Type { get; private set; }
			public int Value { get; private set; }
		}

		public BaseQuestDef(IDictionary<string, object> config)
		{
			Id = Data.Get<string>(config, "id");
			CompletionReqList = new List<CompletionReqDef>();
			foreach (object req in Data.Opt<IList<object>>(config, "requirements", new List<object>()))
			{
				CompletionReqList.Add(new CompletionReqDef((IDictionary<string, object>)req));
			}
			RewardDefList = new List<RewardDef>();
			foreach (object reward in Data.Opt<IList<object>>(config, "rewards", new List<object>()))
			{
				RewardDefList.Add(new RewardDef((IDictionary<string, object>)reward));
			}
		}

		public string Id { get; private set; }
		public List<CompletionReqDef> CompletionReqList { get; private set; }
		public List<RewardDef> RewardDefList { get; private set; }
	}

	/// <summary>
	/// One tier (1-3) of an achievement group; its Id is a quest id.
	/// </summary>
	public class AchievementDef : BaseQuestDef
	{
		public AchievementDef(IDictionary<string, object> config) : base(config)
		{
			Tier = Data.Get<int>(config, "tier");
		}

		public int Tier { get; private set; }
	}

	/// <summary>
	/// An achievement group of config "achievements": three tiers in order.
	/// </summary>
	public class AchievementGroupDef
	{
		public AchievementGroupDef(IDictionary<string, object> config)
		{
			DisplayIndex = Data.Opt(config, "displayindex", 0);
			TitleString = Data.Opt<string>(config, "title");
			DescriptionString = Data.Opt<string>(config, "description");
			IconAssetId = Data.Opt<string>(config, "iconassetid");
			AchievementDefs = new List<AchievementDef>();
			foreach (object tier in Data.Get<IList<object>>(config, "tiers"))
			{
				AchievementDefs.Add(new AchievementDef((IDictionary<string, object>)tier));
			}
		}

		public int DisplayIndex { get; private set; }
		public string TitleString { get; private set; }
		public string DescriptionString { get; private set; }
		public string IconAssetId { get; private set; }
		public List<AchievementDef> AchievementDefs { get; private set; }
	}
}
