/*
 * Keeps the saved fishing pond. FishingModel reads the state's chunk list and wraps each entry in
 * a ChunkModel. It holds the raw list and the wrapper list side by side, so index i in one matches
 * index i in the other. Distance and chunk distance are stored as plain values, and each
 * ChunkModel reads and writes its own entry's fields.
 */
using System.Collections.Generic;
using System.Linq;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel.Fishing
{
	/// <summary>
	/// The saved pond, state "fishing": {distance, chunkdist, chunks: [{def, caught, removed,
	/// destroyed, revealed}]}. Every setter writes through to the state, so a later visit finds the
	/// same pond.
	/// </summary>
	public class FishingModel
	{
		private const string STATE_PATH = "fishing";

		private readonly IDictionary<string, object> state;

		private readonly IList<object> chunkStates;

		private readonly List<ChunkModel> chunks;

		public FishingModel()
		{
			state = Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, STATE_PATH, new Dictionary<string, object>());
			chunkStates = Data.GetOSD<IList<object>>(state, "chunks", new List<object>());
			// Each saved chunk must be a dictionary; any other entry throws InvalidCastException
			// here.
			chunks = chunkStates.Select((object x) => new ChunkModel((IDictionary<string, object>)x)).ToList();
		}

		public IList<ChunkModel> Chunks
		{
			// Returns the live wrapper list. Adding or removing through it would leave chunkStates
			// out of step, so AddChunk and RemoveChunk are the way to change it.
			get { return chunks; }
		}

		public float Distance
		{
			get { return state.Opt<float>("distance"); }
			set { state["distance"] = value; }
		}

		public float ChunkDist
		{
			get { return state.Opt<float>("chunkdist"); }
			set { state["chunkdist"] = value; }
		}

		public void AddChunk(string defId)
		{
			IDictionary<string, object> chunkState = new Dictionary<string, object> { { "def", defId } };
			chunkStates.Add(chunkState);
			chunks.Add(new ChunkModel(chunkState));
		}

		public void RemoveChunk(int index)
		{
			// The raw entry is removed first. An out-of-range index throws there and leaves both
			// lists unchanged.
			chunkStates.RemoveAt(index);
			chunks.RemoveAt(index);
		}
	}

	/// <summary>
	/// One live chunk. The getters hand out copies; a change is kept when the list is set back.
	/// </summary>
	public class ChunkModel
	{
		private readonly IDictionary<string, object> state;

		public ChunkModel(IDictionary<string, object> state)
		{
			this.state = state;
		}

		public string DefId
		{
			get { return state.Opt<string>("def"); }
		}

		public IList<string> CaughtCatchables
		{
			get { return GetList("caught"); }
			set { SetList("caught", value); }
		}

		public IList<string> RemovedCatchables
		{
			get { return GetList("removed"); }
			set { SetList("removed", value); }
		}

		public IList<string> DestroyedDebris
		{
			get { return GetList("destroyed"); }
			set { SetList("destroyed", value); }
		}

		public IDictionary<string, string> RevealedCatchables
		{
			get
			{
				IDictionary<string, object> revealed = state.Opt<IDictionary<string, object>>("revealed", new Dictionary<string, object>());
				return revealed.ToDictionary((KeyValuePair<string, object> x) => x.Key, (KeyValuePair<string, object> x) => (string)x.Value);
			}
			set { state["revealed"] = value.ToDictionary((KeyValuePair<string, string> x) => x.Key, (KeyValuePair<string, string> x) => (object)x.Value); }
		}

		private IList<string> GetList(string key)
		{
			// A copy is returned, so chunk.CaughtCatchables.Add(id) changes nothing saved. Reading
			// the list, adding and assigning it back stores the change.
			return state.Opt<IList<object>>(key, new List<object>()).Select((object x) => (string)x).ToList();
		}

		private void SetList(string key, IList<string> value)
		{
			// Stored as a List<object> of the strings, the same shape GetList reads.
			state[key] = value.Cast<object>().ToList();
		}
	}
}
