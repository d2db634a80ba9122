using Kitty.GameStates.World.Buildings;
using Kitty.UI;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The contents of a storage building, for goods ("goods") or building materials ("build-mat").
	/// Init takes the callback run when it is hidden.
	/// </summary>
	public class StorageBuildingMenu : BaseMenu
	{
		public const string ASSET_ID = "StorageBuildingMenu";

		public class ShowArguments
		{
			public BaseBuilding Building;
			public string StorageType;
		}

		private ShowArguments showArguments;

		public void EnableMenu(ShowArguments showArguments)
		{
			this.showArguments = showArguments;
			Show();
		}
	}
}
