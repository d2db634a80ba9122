using System;
using System.Collections.Generic;
using Kitty.DataModel.Terrain;
using UnityEngine;

namespace Kitty.GameStates.World.Terrain
{
	/// <summary>
	/// Content asset: the tile looks of one terrain, one entry per neighbour mask, and an optional
	/// sub-object shown on its tiles.
	/// </summary>
	public class TerrainSet : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public NeighborFlags Neighbors;
			public Sprite[] BaseSprites = new Sprite[0];
			public Sprite[] DoodadSprites = new Sprite[0];
		}

		[SerializeField]
		private Entry[] entries = new Entry[0];
		[SerializeField]
		private TerrainTileSubObject subObjectPrefab;

		/// <summary>
		/// The entry drawn for exactly this mask, or null.
		/// </summary>
		public Entry GetEntryByNeighbors(NeighborFlags neighbors)
		{
			return Array.Find(entries, e => e.Neighbors == neighbors);
		}

		/// <summary>
		/// A new copy of the sub-object, or null when the set has none.
		/// </summary>
		public TerrainTileSubObject InstantiateSubObject()
		{
			return subObjectPrefab == null ? null : Instantiate(subObjectPrefab);
		}
	}

	/// <summary>
	/// Doodad settings of the terrain set manifest: where a tile places its doodads, as offsets of
	/// 0..1 inside the tile.
	/// </summary>
	[Serializable]
	public class DoodadConfig
	{
		public const string OFFSETS_KEY = "offsets";

		[SerializeField]
		private Vector2[] offsets = new Vector2[0];

		public object ToJson()
		{
			Dictionary<string, object> jsonDict = new Dictionary<string, object>();
			jsonDict.Add(OFFSETS_KEY, Array.ConvertAll(offsets, o => new Dictionary<string, object> { { "x", o.x }, { "y", o.y } }));
			return jsonDict;
		}
	}
}
