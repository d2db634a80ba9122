using System;
using Core;
using gs.data;
using Kitty.Events;
using Kitty.Managers;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building: debris blocking land, cleared with a debris-clearer item. A tap opens the debris menu, whose
	/// confirmation clears it: the debris leaves the world state and the world.
	/// </summary>
	public class DebrisBuilding : BaseBuilding
	{
		protected override Action ShowMenu()
		{
			WorldUI.Instance.ShowDebrisBuildingMenu(this, transform, ClearDebris);
			return () => WorldUI.Instance.HideDebrisBuildingMenu(false);
		}

		private void ClearDebris()
		{
			Select(null);
			Data.Del(WorldManager.CurrentWorld.Model.State, "buildings." + Model.Id);
			GlobalEventDispatcher.DispatchEvent(EventTypes.DEBRIS_CLEARED_EVENT, this);
			Destroy(gameObject);
		}
	}
}
