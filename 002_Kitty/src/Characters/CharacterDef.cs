using gs.data;
using Kitty.DataModel;
using Kitty.Managers;

namespace Kitty.Characters
{
	/// <summary>
	/// A character from config "characters.&lt;id&gt;"; a cat names the building it belongs to.
	/// </summary>
	public class CharacterDef
	{
		public string Id { get; private set; }
		public CharacterType CharacterType { get; private set; }
		public string AssociatedBuildingId { get; private set; }
		public string DisplayNameId { get; private set; }

		public CharacterDef(string id)
		{
			Id = id;
			object config = Data.Get<object>(KittyDataManager.Config, "characters." + id);
			CharacterType = Data.Opt(config, "type", CharacterType.None);
			AssociatedBuildingId = Data.Opt<string>(config, "associatedbuildingid");
			DisplayNameId = Data.Opt<string>(config, "displaynameid");
		}
	}
}
