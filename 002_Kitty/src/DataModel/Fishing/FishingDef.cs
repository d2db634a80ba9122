/*
 * Turns the fishing config into definitions. FishingDef holds the chunks by id, and each ChunkDef
 * holds a width, a level range, its catchables and its obstacles. Catchables and obstacles share
 * ChunkObjectDef's reading of an asset id, a position and a rotation. Missing sections yield empty
 * dictionaries, and AllAssets gathers every asset id across all chunks.
 */
using System;
using System.Collections.Generic;
using gs.data;
using Kitty.DataModel.TableRow;
using UnityEngine;

namespace Kitty.DataModel.Fishing
{
	/// <summary>
	/// The pond from config "fishing": chunks keyed by id, each with its fish spots and obstacles.
	/// </summary>
	public class FishingDef
	{
		public IDictionary<string, ChunkDef> Chunks { get; private set; }

		/// <summary>
		/// The asset of every chunk object; an asset used twice is listed twice.
		/// </summary>
		public IEnumerable<string> AllAssets
		{
			get
			{
				// A new list is built and filled on every read.
				List<string> assets = new List<string>();
				foreach (ChunkDef chunk in Chunks.Values)
				{
					foreach (CatchableDef catchable in chunk.Catchables.Values)
					{
						assets.Add(catchable.AssetId);
					}
					foreach (KeyValuePair<string, ObstacleDef> obstacle in chunk.Obstacles)
					{
						assets.Add(obstacle.Value.AssetId);
					}
				}
				return assets;
			}
		}

		public FishingDef(object configNode)
		{
			Chunks = new Dictionary<string, ChunkDef>();
			foreach (KeyValuePair<string, object> chunk in configNode.Opt<IDictionary<string, object>>("chunks", new Dictionary<string, object>()))
			{
				Chunks.Add(chunk.Key, new ChunkDef(chunk.Value));
			}
		}
	}

	public class ChunkDef
	{
		public float Width { get; private set; }

		public LevelRange LevelRange { get; private set; }

		public IDictionary<string, CatchableDef> Catchables { get; private set; }

		public IDictionary<string, ObstacleDef> Obstacles { get; private set; }

		public ChunkDef(object node)
		{
			Width = node.Opt<float>("width");
			// Without minlevel or maxlevel the range spans 0 to int.MaxValue.
			LevelRange = new LevelRange(node.Opt("minlevel", 0), node.Opt("maxlevel", int.MaxValue));
			Catchables = new Dictionary<string, CatchableDef>();
			// Each catchable or obstacle is built from its own node, and the config's dictionary
			// keys keep the ids unique.
			foreach (KeyValuePair<string, object> catchable in node.Opt<IDictionary<string, object>>("catchables", new Dictionary<string, object>()))
			{
				Catchables.Add(catchable.Key, new CatchableDef(catchable.Value));
			}
			Obstacles = new Dictionary<string, ObstacleDef>();
			foreach (KeyValuePair<string, object> obstacle in node.Opt<IDictionary<string, object>>("obstacles", new Dictionary<string, object>()))
			{
				Obstacles.Add(obstacle.Key, new ObstacleDef(obstacle.Value));
			}
		}
	}

	/// <summary>
	/// Placement inside the chunk: "position" [x, y, z] and "rotation" as Euler angles [x, y, z].
	/// </summary>
	public class ChunkObjectDef
	{
		public string AssetId { get; private set; }

		public Vector3 Position { get; private set; }

		public Quaternion Rotation { get; private set; }

		public ChunkObjectDef(object node)
		{
			AssetId = node.Opt<string>("asset");
			Position = ReadVector(node, "position", Vector3.zero);
			Vector3 euler = ReadVector(node, "rotation", Vector3.zero);
			// Unity's Quaternion.Euler takes degrees, so the config angles are in degrees.
			Rotation = Quaternion.Euler(euler.x, euler.y, euler.z);
		}

		protected static Vector3 ReadVector(object node, string key, Vector3 def)
		{
			IList<object> values = node.Opt<IList<object>>(key);
			// A missing list, or one with fewer than three entries, gives the default, and entries
			// past the third are ignored. So [1, 2] yields def and [1, 2, 3, 4] yields (1, 2, 3).
			if (values == null || values.Count < 3)
			{
				return def;
			}
			// Convert.ToSingle accepts integer or floating-point numbers from the parsed config; a
			// non-numeric entry throws.
			return new Vector3(Convert.ToSingle(values[0]), Convert.ToSingle(values[1]), Convert.ToSingle(values[2]));
		}
	}

	public class CatchableDef : ChunkObjectDef
	{
		public CatchableDef(object node) : base(node)
		{
		}
	}

	public class ObstacleDef : ChunkObjectDef
	{
		public Vector3 Scale { get; private set; }

		public ObstacleDef(object node) : base(node)
		{
			// Scale defaults to Vector3.one, so an obstacle without a scale entry is unscaled.
			Scale = ReadVector(node, "scale", Vector3.one);
		}
	}
}
