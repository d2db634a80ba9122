/*
 * Builds the list of achievement groups from the config's achievements list when LoadDefs is
 * called.
 */
using System.Collections.Generic;
using gs.data;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// The achievement groups of config "achievements", shown in the town hall.
	/// </summary>
	public static class AchievementsManager
	{
		private const string ACHIEVEMENTS_KEY = "achievements";

		public static List<AchievementGroupDef> InGameAchievementGroups { get; private set; } = new List<AchievementGroupDef>();

		public static void LoadDefs()
		{
			// A fresh list replaces the old one, so repeated loads don't duplicate groups and
			// earlier references keep the old list.
			InGameAchievementGroups = new List<AchievementGroupDef>();
			foreach (object group in Data.Get<IList<object>>(KittyDataManager.Config, ACHIEVEMENTS_KEY))
			{
				// Each entry must be a dictionary; the cast fails otherwise.
				InGameAchievementGroups.Add(new AchievementGroupDef((IDictionary<string, object>)group));
			}
		}

		public static void Begin()
		{
		}

		public static void End()
		{
		}
	}
}
