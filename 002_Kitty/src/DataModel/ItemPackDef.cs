using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// A pack of one item from config "itempacks.&lt;id&gt;".
	/// </summary>
	public class ItemPackDef
	{
		public string Id { get; private set; }
		public string ItemId { get; private set; }
		public int Quantity { get; private set; }

		public ItemPackDef(string id)
		{
			Id = id;
			object config = Data.Get<object>(KittyDataManager.Config, "itempacks." + id);
			ItemId = Data.Opt<string>(config, "itemid");
			Quantity = Data.Opt(config, "quantity", 0);
		}
	}
}
