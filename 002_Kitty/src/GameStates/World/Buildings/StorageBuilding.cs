using System;
using gs.data;
using Kitty.Managers;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building that stores goods or building materials (config "buildings.&lt;def&gt;.storagetype": "goods", the
	/// default, or "build-mat"). A tap opens the storage menu, which closes itself; the building stays unselected.
	/// </summary>
	public class StorageBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowStorageBuildingMenu(new StorageBuildingMenu.ShowArguments
			{
				Building = this,
				StorageType = Data.Opt(KittyDataManager.Config, BuildingManager.BUILDINGS_KEY + "." + Def.Id + ".storagetype", "goods")
			});
			return null;
		}
	}
}
