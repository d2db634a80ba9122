using System.Collections.Generic;
using System.Reflection;
using gs;

namespace Kitty.Analytics
{
	/// <summary>
	/// Sends tracking to the game services' analytics: an AnalyticsTracking as its hook and data,
	/// any other object as its class name and public fields and properties.
	/// </summary>
	public static class AnalyticsManager
	{
		public static void TrackEvent(string hook)
		{
			Track(hook, null);
		}

		public static void TrackEvent(object tracking)
		{
			AnalyticsTracking hookTracking = tracking as AnalyticsTracking;
			if (hookTracking != null)
			{
				Track(hookTracking.Hook, hookTracking.HookData);
				return;
			}
			Dictionary<string, object> values = new Dictionary<string, object>();
			foreach (FieldInfo field in tracking.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				values[field.Name] = field.GetValue(tracking);
			}
			foreach (PropertyInfo property in tracking.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				values[property.Name] = property.GetValue(tracking);
			}
			Track(tracking.GetType().Name, values);
		}

		public static void Flush()
		{
			if (GS.Api != null)
			{
				GS.Api.Analytics.Flush();
			}
		}

		private static void Track(string hook, IDictionary<string, object> values)
		{
			if (GS.Api != null)
			{
				GS.Api.Analytics.TrackEvent(hook, values);
			}
		}
	}
}
