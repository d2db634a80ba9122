using System.Collections.Generic;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building under construction; its assets are the construction site's.
	/// </summary>
	public class BuildingConstructionState
	{
		public const string CONSTRUCTION_SITE_ASSET_ID = "BuildingConstructionSite";

		public static List<string> GetAssetIds()
		{
			return new List<string> { CONSTRUCTION_SITE_ASSET_ID };
		}
	}
}
