using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: the town hall. A tap opens the town hall menu; its close button deselects the town hall.
	/// </summary>
	public class TownHallBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowTownHallMenu(() => Select(null));
			return WorldUI.Instance.HideTownHallMenu;
		}
	}
}
