using Kitty.DataModel;

namespace Kitty.Analytics
{
	/// <summary>A loading stage of the game's flow begins.</summary>
	public class FlowItemLoadStartTracking : ItemLoadStartTracking
	{
		public FlowItemLoadStartTracking(string itemId) : base(itemId, AnalyticsConsts.Categories.FLOW)
		{
		}
	}

	/// <summary>A loading stage of the game's flow ends.</summary>
	public class FlowItemLoadEndTracking : ItemLoadEndTracking
	{
		public FlowItemLoadEndTracking(string itemId) : base(itemId, AnalyticsConsts.Categories.FLOW)
		{
		}
	}

	/// <summary>The session's details: who plays, at which level.</summary>
	public static class SessionDataTracking
	{
		public static void TrackSessionData()
		{
			AnalyticsTracking tracking = new AnalyticsTracking(AnalyticsConsts.Hooks.SESSION_DATA);
			tracking.HookData.Add(AnalyticsConsts.DataTypes.LEVEL_CD, PlayerModel.Instance.Level);
			tracking.HookData.Add(AnalyticsConsts.DataTypes.SOFT_BALANCE, PlayerModel.Instance.CurrencyBalance("soft"));
			tracking.HookData.Add(AnalyticsConsts.DataTypes.PREMIUM_BALANCE, PlayerModel.Instance.CurrencyBalance("premium"));
			AnalyticsManager.TrackEvent(tracking);
		}
	}
}
