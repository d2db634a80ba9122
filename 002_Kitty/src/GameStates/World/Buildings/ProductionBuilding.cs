namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: makes goods from a production queue.
	/// </summary>
	public class ProductionBuilding : BaseBuilding
	{
	}
}
