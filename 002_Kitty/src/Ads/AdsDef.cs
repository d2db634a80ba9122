/*
 * Parses the ads config into an app key, a debug-adapters flag and one RewardedVideoAdPlacementDef
 * per placement id. The missing-resources lists are read once, and the whole map is handed to
 * every placement definition.
 */
using System.Collections.Generic;
using System.Linq;
using gs.data;

namespace Kitty.Ads
{
	/// <summary>
	/// Config "ads": {appkey, debugadapters, placements: {id: {...}}, missingresources: {id:
	/// [itemIds]}}. A null config gives no placements.
	/// </summary>
	public class AdsDef
	{
		public string AppKey { get; private set; }

		public bool DebugAdapters { get; private set; }

		public IDictionary<string, RewardedVideoAdPlacementDef> RewardedVideoPlacements { get; private set; }

		public AdsDef(IDictionary<string, object> adsConfig)
		{
			// Created before the null check so the dictionary is never null, even when the config
			// is missing.
			RewardedVideoPlacements = new Dictionary<string, RewardedVideoAdPlacementDef>();
			if (adsConfig == null)
			{
				return;
			}
			AppKey = Data.Opt<string>(adsConfig, "appkey");
			DebugAdapters = Data.Opt(adsConfig, "debugadapters", false);
			// Each value must be a list whose elements are strings. A non-list value or a
			// non-string element throws InvalidCastException during construction.
			IDictionary<string, string[]> missingResourcesLists = Data.Opt(adsConfig, "missingresources", new Dictionary<string, object>())
				.ToDictionary((KeyValuePair<string, object> x) => x.Key, (KeyValuePair<string, object> x) => ((IEnumerable<object>)x.Value).Select((object id) => (string)id).ToArray());
			foreach (KeyValuePair<string, object> placement in Data.Opt(adsConfig, "placements", new Dictionary<string, object>()))
			{
				RewardedVideoPlacements.Add(placement.Key, new RewardedVideoAdPlacementDef((IDictionary<string, object>)placement.Value, missingResourcesLists));
			}
		}
	}
}
