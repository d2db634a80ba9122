namespace Kitty.DataModel.Debris
{
	/// <summary>An item that clears debris; the building it clears names it as "debrisclearerid".</summary>
	public class DebrisClearerDef : ItemDef
	{
		public DebrisClearerDef(string id) : base(id)
		{
		}
	}
}
