using System.Collections.Generic;
using Kitty.DataModel;

namespace Kitty.GameStates.World.Lockboxes
{
	/// <summary>
	/// Puts the player's world chest (LockboxManager.CreateLockbox) on the world's grids.
	/// </summary>
	public class LocalPlayerLockboxSpawner
	{
		private readonly WorldLockboxModel model;
		private readonly World world;
		private readonly List<IGrid> grids;

		public LocalPlayerLockboxSpawner(WorldLockboxModel model, World world, List<IGrid> grids)
		{
			this.model = model;
			this.world = world;
			this.grids = grids;
		}

		public void Init()
		{
		}

		public void Dispose()
		{
		}
	}
}
