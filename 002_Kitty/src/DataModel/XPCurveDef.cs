using System.Collections.Generic;

namespace Kitty.DataModel
{
	/// <summary>
	/// The account XP curve: config "xpcurve" lists the minimum XP of each level and, last, the XP cap
	/// (n + 1 numbers for n levels).
	/// </summary>
	public class XPCurveDef
	{
		public struct XPCurveEntry
		{
			public int Level;
			public long MinXp;
			public long MaxXp;
		}

		private readonly List<long> minXps = new List<long>();

		public XPCurveDef(IList<object> thresholds)
		{
			foreach (object threshold in thresholds)
			{
				minXps.Add(System.Convert.ToInt64(threshold));
			}
		}

		public int MaxLevel
		{
			get { return minXps.Count - 1; }
		}

		public long MaxXp
		{
			get { return minXps[minXps.Count - 1]; }
		}

		/// <summary>
		/// The level whose range holds xp; XP at or above the cap is the max level. MaxXp is the level's last XP (the
		/// cap at max level).
		/// </summary>
		public XPCurveEntry GetLevelEntry(long xp)
		{
			int level = 1;
			while (level < MaxLevel && xp >= minXps[level])
			{
				level++;
			}
			return new XPCurveEntry { Level = level, MinXp = minXps[level - 1], MaxXp = level == MaxLevel ? MaxXp : minXps[level] - 1 };
		}
	}
}
