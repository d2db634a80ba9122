using gs.data;

namespace Kitty.DataModel.Fishing
{
	/// <summary>
	/// A fish item (type Fish): {wildcard, feedingvalue, weight}; weight is its share of the
	/// random catches.
	/// </summary>
	public class FishItemDef : ItemDef
	{
		public FishItemDef(string id) : base(id)
		{
			Wildcard = Data.Opt(Entry, "wildcard", false);
			FeedingValue = Data.Opt(Entry, "feedingvalue", 0);
			Weight = Data.Opt(Entry, "weight", 0f);
		}

		public bool Wildcard { get; private set; }

		public int FeedingValue { get; private set; }

		public float Weight { get; private set; }
	}
}
