namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building that is only decoration; terrain painting may replace it.
	/// </summary>
	public class DecorationBuilding : BaseBuilding
	{
	}
}
