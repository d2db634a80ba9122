namespace Kitty.DataModel.TableRow
{
	/// <summary>
	/// A range of player levels, e.g. the levels at which a fishing chunk may appear.
	/// </summary>
	public class LevelRange
	{
		public int Min { get; private set; }

		public int Max { get; private set; }

		public LevelRange(int min, int max)
		{
			Min = min;
			Max = max;
		}

		/// <summary>
		/// The last argument is not read here.
		/// </summary>
		public bool IsWithin(int level, bool minInclusive, bool maxInclusive, object context = null)
		{
			bool aboveMin = minInclusive ? level >= Min : level > Min;
			bool belowMax = maxInclusive ? level <= Max : level < Max;
			return aboveMin && belowMax;
		}
	}
}
