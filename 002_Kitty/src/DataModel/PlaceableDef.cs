using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A placeable from config "placeables.&lt;id&gt;": the world asset, its shop icon and the building it stands for.
	/// </summary>
	public class PlaceableDef
	{
		public string Id { get; private set; }
		public string AssetId { get; private set; }
		public string IconAssetId { get; private set; }
		public string BuildingId { get; private set; }

		public PlaceableDef(string id)
		{
			Id = id;
			object config = Data.Get<object>(KittyDataManager.Config, PlaceableManager.PLACEABLES_KEY + "." + id);
			AssetId = Data.Opt<string>(config, "assetid");
			IconAssetId = Data.Opt<string>(config, "iconassetid");
			BuildingId = Data.Opt<string>(config, "buildingid");
		}
	}
}
