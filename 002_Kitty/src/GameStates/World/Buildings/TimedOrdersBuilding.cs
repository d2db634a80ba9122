using System;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: the building that takes timed orders. A tap opens the timed orders menu; closing it
	/// deselects the building.
	/// </summary>
	public class TimedOrdersBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowTimedOrdersWorldMenu(OnMenuClosed);
			return () => WorldUI.Instance.HideTimedOrdersWorldMenu(false);
		}

		private void OnMenuClosed()
		{
			if (SelectedBuilding == this)
			{
				Select(null);
			}
		}
	}
}
