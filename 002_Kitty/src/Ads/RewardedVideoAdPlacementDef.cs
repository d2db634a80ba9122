/*
 * Reads one rewarded-video placement's settings from a config dictionary. These cover gating by
 * the enabled flag and minimum level, view quotas over a time window with separate values for
 * spenders, an allowed gem range, loot table ids, and a named list of missing resources the
 * placement tolerates. That list is resolved by id against a shared table passed in. The getters
 * choose the spender or non-spender quota, so callers pass only the spender flag.
 */
using Core;
using gs;
using gs.data;
using System;
using System.Collections.Generic;

namespace Kitty.Ads
{
  public class RewardedVideoAdPlacementDef
  {
    private const string ENABLED_PATH = "enabled";
    private const string MIN_LEVEL_PATH = "minlevel";
    private const string MAX_VIEWS_PATH = "maxviews";
    private const string MAX_VIEWS_TIMESPAN_PATH = "maxviewstimespan";
    private const string SPENDER_MAX_VIEWS_PATH = "spendermaxviews";
    private const string SPENDER_MAX_VIEWS_TIMESPAN_PATH = "spendermaxviewstimespan";
    private const string SPENDERS_WATCH_ADS_PATH = "spenderswatchads";
    private const string LOOT_TABLE_ID_PATH = "loottableid";
    private const string PREVIEW_LOOT_TABLE_ID_PATH = "previewloottableid";
    private const string MIN_GEMS_PATH = "mingems";
    private const string MAX_GEMS_PATH = "maxgems";
    private const string MISSING_RESOURCES_LIST_PATH = "missingresources";


    public bool Enabled { get; private set; }
    public int MinimumLevel { get; private set; }
    public int MaxViews { get; private set; }
    public TimeSpan MaxViewsTimespan { get; private set; }
    public int SpenderMaxViews { get; private set; }
    public TimeSpan SpenderMaxViewsTimespan { get; private set; }
    public bool SpendersWatchAds { get; private set; }
    public string LootTableId { get; private set; }
    public string PreviewLootTableId { get; private set; }
    public int MinimumGems { get; private set; }
    public int MaximumGems { get; private set; }
    public string[] MissingResourcesList { get; private set; }

    /// <summary>
    /// With a null config every property keeps its type default: Enabled false, counts and
    /// timespans zero, ids and the list null. Enabled defaults to true only when a config exists
    /// but lacks the key.
    /// </summary>
    public RewardedVideoAdPlacementDef(IDictionary<string, object> config, IDictionary<string, string[]> missingResourcesLists)
    {
      if (config != null)
      {
        Enabled = Data.Opt(config, ENABLED_PATH, true);
        MinimumLevel = Data.Opt(config, MIN_LEVEL_PATH, 0);
        MaxViews = Data.Opt(config, MAX_VIEWS_PATH, 0);
        MaxViewsTimespan = TimeUtils.FormattedTimeToTimeSpan(Data.Opt<string>(config, MAX_VIEWS_TIMESPAN_PATH));
        SpenderMaxViews = Data.Opt(config, SPENDER_MAX_VIEWS_PATH, 0);
        SpenderMaxViewsTimespan = TimeUtils.FormattedTimeToTimeSpan(Data.Opt<string>(config, SPENDER_MAX_VIEWS_TIMESPAN_PATH));
        SpendersWatchAds = Data.Opt(config, SPENDERS_WATCH_ADS_PATH, false);
        LootTableId = Data.Opt<string>(config, LOOT_TABLE_ID_PATH);
        PreviewLootTableId = Data.Opt<string>(config, PREVIEW_LOOT_TABLE_ID_PATH);
        MinimumGems = Data.Opt(config, MIN_GEMS_PATH, 0);
        MaximumGems = Data.Opt(config, MAX_GEMS_PATH, 0);
        // A missing key, or an id absent from the shared table, leaves the list null, which the
        // availability check treats as allowing no missing items.
        MissingResourcesList = GetMissingResourcesList(Data.Opt<string>(config, MISSING_RESOURCES_LIST_PATH), missingResourcesLists);
      }
    }

    /// <summary>
    /// For example, MaxViews 3 and SpenderMaxViews 1 give 1 for a spender and 3 for everyone else.
    /// </summary>
    public int GetMaxViews(bool isSpender)
    {
      return (!isSpender) ? MaxViews : SpenderMaxViews;
    }

    public TimeSpan GetMaxViewsTimespan(bool isSpender)
    {
      return (!isSpender) ? MaxViewsTimespan : SpenderMaxViewsTimespan;
    }

    /// <summary>
    /// Returns null for a null or empty id, a null table or an unknown id; otherwise returns the
    /// array held by the table itself.
    /// </summary>
    private static string[] GetMissingResourcesList(string id, IDictionary<string, string[]> missingResourcesLists)
    {
      string[] missingResourcesList = null;
      if (!string.IsNullOrEmpty(id) && missingResourcesLists != null)
      {
        missingResourcesLists.TryGetValue(id, out missingResourcesList);
      }
      return missingResourcesList;
    }
  }
}
