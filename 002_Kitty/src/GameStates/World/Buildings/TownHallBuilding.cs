using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: the town hall. A tap opens the town hall menu.
	/// </summary>
	public class TownHallBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowTownHallMenu(null);
			return WorldUI.Instance.HideTownHallMenu;
		}
	}
}
