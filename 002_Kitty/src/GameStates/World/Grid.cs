using System.Collections.Generic;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel;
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
	/// for none) and "placeable" (the id of what stands on it). Given its grid's transform, it shows
	/// its cell type's asset at its centre.
	/// </summary>
	public class Cell : ICell
	{
		private readonly IDictionary<string, object> state;
		private readonly Transform grid;
		private readonly Vector3 center;
		private GameObject look;

		public Cell(IDictionary<string, object> state, Transform grid = null, Vector3 center = default(Vector3))
		{
			this.state = state;
			this.grid = grid;
			this.center = center;
			ShowCellTypePrefab();
		}

		public string CellTypePrefabId
		{
			get { return Data.Opt(state, "celltype", string.Empty); }
		}

		public string PlaceableId
		{
			get { return Data.Opt<string>(state, "placeable"); }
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
			ShowCellTypePrefab();
		}

		private void ShowCellTypePrefab()
		{
			if (look != null)
			{
				Object.Destroy(look);
			}
			CellTypePrefabDef def = CellTypeManager.GetCellTypePrefabs().Find(d => d.Id == CellTypePrefabId);
			look = grid == null || def == null ? null : AssetManager.Instance.Instantiate<GameObject>(def.AssetId);
			if (look != null)
			{
				look.transform.SetParent(grid, false);
				look.transform.localPosition = center;
			}
		}
	}
}
