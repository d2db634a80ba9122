using System.Collections.Generic;

namespace Kitty.Ads
{
	/// <summary>
	/// What an availability check is about: the ad type, the placement, the player's gems and the
	/// items the offer would make up for.
	/// </summary>
	public class AdContext
	{
		public AdType Type { get; set; }

		public string PlacementId { get; set; }

		public int Gems { get; set; }

		public IEnumerable<string> MissingItemIds { get; set; }
	}
}
