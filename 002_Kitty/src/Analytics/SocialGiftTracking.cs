/*
 * Defines the analytics events for asking for a gift and receiving one. Each fills its payload
 * from its constructor arguments.
 */
namespace Kitty.Analytics
{
	public class SocialAskGiftTracking : AnalyticsTracking
	{
		public SocialAskGiftTracking(string category, string goodId, int count, string requestId, string src) : base(AnalyticsConsts.Hooks.SOCIAL_ASKGIFT)
		{
			HookData.Add(AnalyticsConsts.DataTypes.CATEGORY, category);
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, goodId);
			// The count goes under ITEM_QUANTITY, unlike GameBonusHook, which uses ITEM_AMOUNT.
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_QUANTITY, count);
			HookData.Add(AnalyticsConsts.DataTypes.REQUEST_ID, requestId);
			HookData.Add(AnalyticsConsts.DataTypes.SRC, src);
		}
	}

	public class SocialReceiveGiftTracking : AnalyticsTracking
	{
		public SocialReceiveGiftTracking(string category, string goodId, int count, string requestId, string helperUserId, string src) : base(AnalyticsConsts.Hooks.SOCIAL_RECEIVEGIFT)
		{
			HookData.Add(AnalyticsConsts.DataTypes.CATEGORY, category);
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_ID, goodId);
			HookData.Add(AnalyticsConsts.DataTypes.ITEM_QUANTITY, count);
			HookData.Add(AnalyticsConsts.DataTypes.REQUEST_ID, requestId);
			// The helper's user id is recorded under SENDER_ID; the other five fields match the
			// ask event.
			HookData.Add(AnalyticsConsts.DataTypes.SENDER_ID, helperUserId);
			HookData.Add(AnalyticsConsts.DataTypes.SRC, src);
		}
	}
}
