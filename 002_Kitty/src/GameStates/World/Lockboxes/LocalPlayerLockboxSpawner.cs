using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Lockboxes
{
	/// <summary>
	/// Puts the player's world chest (the chest WorldLockboxDef names, made by
	/// LockboxManager.CreateLockbox) into the world.
	/// </summary>
	public class LocalPlayerLockboxSpawner
	{
		private readonly WorldLockboxModel model;
		private readonly World world;
		private readonly List<IGrid> grids;
		private Lockbox lockbox;

		public LocalPlayerLockboxSpawner(WorldLockboxModel model, World world, List<IGrid> grids)
		{
			this.model = model;
			this.world = world;
			this.grids = grids;
		}

		public void Init()
		{
			if (model.Def.LockboxId == null)
			{
				return;
			}
			// The chest arrives once its prefab has loaded.
			LockboxManager.CreateLockbox(model.Def.LockboxId, created =>
			{
				lockbox = created;
				lockbox.transform.SetParent(world.transform, false);
			});
		}

		public void Dispose()
		{
			if (lockbox != null)
			{
				Object.Destroy(lockbox.gameObject);
				lockbox = null;
			}
		}
	}
}
