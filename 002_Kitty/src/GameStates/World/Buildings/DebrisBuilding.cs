namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: debris blocking land, cleared with a debris-clearer item.
	/// </summary>
	public class DebrisBuilding : BaseBuilding
	{
	}
}
