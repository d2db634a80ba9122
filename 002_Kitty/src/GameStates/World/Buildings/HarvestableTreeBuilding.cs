namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: a tree that yields a harvest.
	/// </summary>
	public class HarvestableTreeBuilding : BaseBuilding
	{
	}
}
