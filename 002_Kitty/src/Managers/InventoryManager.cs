using System.Collections.Generic;
using gs.data;

namespace Kitty.Managers
{
	/// <summary>
	/// The player's items (state "inventory"); Init reads it again.
	/// </summary>
	public static class InventoryManager
	{
		private const string INVENTORY_KEY = "inventory";

		private static IDictionary<string, object> inventory;

		public static void Init()
		{
			inventory = Data.Get<IDictionary<string, object>>(KittyDataManager.State, INVENTORY_KEY);
		}
	}
}
