using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World.Lockboxes
{
	/// <summary>
	/// Puts the player's world chest (the chest WorldLockboxDef names, made by LockboxManager.CreateLockbox) on a
	/// free cell of the world's grids: the cell the model keeps while it is free, else the free cell nearest a
	/// grid's middle. A cell is free with nothing placed on it, in unlocked land and with no building standing
	/// there. An opened chest leaves the world and its cell.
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
			Grid grid = grids.OfType<Grid>().FirstOrDefault(g => g.Id == model.GridId && IsFree(g, model.CellIndex));
			int index = model.CellIndex;
			if (grid == null)
			{
				foreach (Grid candidate in grids.OfType<Grid>())
				{
					int middle = GridUtils.GetCellIndex(candidate, candidate.Width / 2, candidate.Height / 2);
					index = GridUtils.SpiralAnchorIndices(candidate, middle).Where(i => IsFree(candidate, i)).DefaultIfEmpty(-1).First();
					if (index >= 0)
					{
						grid = candidate;
						break;
					}
				}
			}
			if (grid == null)
			{
				return;
			}
			model.SetCell(grid.Id, index);
			Vector3 cell = CellCentre(grid, index);
			// The chest arrives once its prefab has loaded.
			LockboxManager.CreateLockbox(model.Def.LockboxId, created =>
			{
				lockbox = created;
				lockbox.transform.SetParent(world.transform, false);
				lockbox.transform.localPosition = cell;
				lockbox.Opened += OnOpened;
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

		private void OnOpened(Lockbox opened)
		{
			model.SetCell(null, -1);
			Dispose();
		}

		private bool IsFree(Grid grid, int index)
		{
			Cell cell = GridUtils.GetCellAtIndex(grid, index) as Cell;
			Vector3 centre = CellCentre(grid, index);
			return cell != null && !cell.HasPlaceable() && RegionManager.IsRegionUnlocked(cell.RegionId)
				&& !Data.Opt(world.Model.State, BuildingManager.BUILDINGS_KEY, new Dictionary<string, object>()).Values.Any(building =>
					Mathf.FloorToInt(Data.Opt(building, "x", 0f)) == Mathf.FloorToInt(centre.x) && Mathf.FloorToInt(Data.Opt(building, "z", 0f)) == Mathf.FloorToInt(centre.z));
		}

		/// <summary>The centre of the grid's cell, in the world's space.</summary>
		private Vector3 CellCentre(Grid grid, int index)
		{
			return world.transform.InverseTransformPoint(grid.transform.TransformPoint(new Vector3(index % grid.Width + 0.5f, 0f, index / grid.Width + 0.5f)));
		}
	}
}
