namespace Kitty.GameStates.World
{
	/// <summary>
	/// The production menu of a building whose producers are animals.
	/// </summary>
	public class AnimalProductionBuildingMenu : ProductionBuildingMenu
	{
	}
}
