using Kitty.DataModel;

namespace Kitty.Ads
{
	/// <summary>
	/// The loot of one ad, rolled when its task is made; PreviewLoot is what the screen shows before.
	/// </summary>
	public class AdReward
	{
		public string PlacementId { get; set; }

		public LootContainerModel Loot { get; set; }

		public LootContainerModel PreviewLoot { get; set; }
	}
}
