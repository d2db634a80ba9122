using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A production building whose producers are animals. A tap opens the animal production menu.
	/// </summary>
	public class AnimalProductionBuilding : ProductionBuilding
	{
		protected override Action ShowMenu()
		{
			return WorldUI.Instance.ShowAnimalProductionBuildingMenu(this, transform) ? WorldUI.Instance.HideAnimalProductionBuildingMenu : (Action)null;
		}
	}
}
