namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: the building that takes timed orders.
	/// </summary>
	public class TimedOrdersBuilding : BaseBuilding
	{
	}
}
