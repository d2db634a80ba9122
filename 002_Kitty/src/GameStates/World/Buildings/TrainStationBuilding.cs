namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: the train station that takes untimed orders.
	/// </summary>
	public class TrainStationBuilding : BaseBuilding
	{
	}
}
