using System.Collections.Generic;
using gs.data;
using Kitty.GameStates.World.Terrain;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A grid of the world, on the object holding its collider: cells of size 1 on the local x/z
	/// plane, row by row from the local origin.
	/// </summary>
	public class Grid : MonoBehaviour, IGrid
	{
		public string Id { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public IList<ICell> Cells { get; private set; } = new List<ICell>();

		public int GetOrientedCellIndex(int index)
		{
			return index;
		}

		/// <summary>
		/// The cell under a world point, or null outside the grid.
		/// </summary>
		public ICell GetCellAtWorldPosition(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			int index = GridUtils.GetCellIndex(this, local.x, local.z);
			return index < 0 ? null : Cells[GetOrientedCellIndex(index)];
		}
	}

	/// <summary>
	/// A grid cell over its saved entry in the world state: "celltype" (a cell type prefab id, ""
	/// for none) and "placeable" (the id of what stands on it). Given its grid, a change of its type
	/// redraws its terrain tile and its neighbours'.
	/// </summary>
	public class Cell : ICell
	{
		private readonly IDictionary<string, object> state;
		private readonly Grid grid;

		public Cell(IDictionary<string, object> state, Grid grid = null)
		{
			this.state = state;
			this.grid = grid;
		}

		/// <summary>The tile that draws the cell's terrain.</summary>
		public TerrainTile Tile { get; set; }

		public string CellTypePrefabId
		{
			get { return Data.Opt(state, "celltype", string.Empty); }
		}

		public string PlaceableId
		{
			get { return Data.Opt<string>(state, "placeable"); }
			set { Data.Set(state, "placeable", value); }
		}

		/// <summary>The id of the region of land the cell belongs to ("region"), or null.</summary>
		public string RegionId
		{
			get { return Data.Opt<string>(state, "region"); }
		}

		public bool HasPlaceable()
		{
			return !string.IsNullOrEmpty(PlaceableId);
		}

		public void UpdateCellTypePrefab(string cellTypePrefabId)
		{
			Data.Set(state, "celltype", cellTypePrefabId);
			if (grid != null)
			{
				int index = grid.Cells.IndexOf(this);
				TerrainManager.RefreshTiles(grid, index % grid.Width, index / grid.Width);
			}
		}
	}
}
