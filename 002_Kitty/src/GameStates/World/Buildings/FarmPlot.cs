namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: a farm plot where crops grow.
	/// </summary>
	public class FarmPlot : BaseBuilding
	{
	}
}
