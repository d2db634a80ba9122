/*
 * Keeps the fishing run's definition and saved model in step. The model holds a sliding list of
 * chunks ahead of the player and records which catchables in each were caught, revealed or removed
 * and which debris was destroyed. Move advances the travelled distance, adds chunks until at least
 * MIN_CHUNKS_SIZE units lie ahead, and drops finished chunks from the front, announcing each
 * change with a global event. Views call CatchCatchable, RevealFish, RemoveFish and DestroyDebris
 * with a chunk index and guid to record what happened. Init must run first, because the other
 * instance methods use the definition and model it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using gs;
using gs.data;
using gs.log;
using Kitty.DataModel;
using Kitty.DataModel.TableRow;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using Kitty.Tracking;
using Kitty.GameStates.World.Actions;
using System.Linq;

namespace Kitty.GameStates.World.Fishing
{
	public class FishingController
	{
		/// <summary>
		/// Key of the fishing section in the game config, used by both GetAllAssets and Init.
		/// </summary>
		private const string FISHING_CONFIG_PATH = "fishing";

		private const float FISH_DESPAWN_X = -5f;

		/// <summary>
		/// When the chunk width still ahead drops below this, NewChunkNeeded asks for another
		/// chunk.
		/// </summary>
		public const float MIN_CHUNKS_SIZE = 45f;

		private FishingDef fishingDef;

		private FishingModel fishingModel;

		private ChunkDef currentChunk;

		private List<ChunkObjectDef> currentObjects;

		private FishingAction fishingAction;

		private static gs.log.Logger logger = LoggerFactory.GetLogger<FishingController>();

		/// <summary>
		/// Chunk ids still to hand out before the next reshuffle. The list is kept between
		/// CreateNewChunk calls.
		/// </summary>
		private List<string> randomNoRepeatChunksIds = new List<string>();

		public FishingDef Def
		{
			get
			{
				return fishingDef;
			}
		}

		public FishingModel Model
		{
			get
			{
				return fishingModel;
			}
		}

		public FishingAction FishingAction
		{
			get
			{
				return fishingAction;
			}
		}

		/// <summary>
		/// Static, so the assets can be listed from any config without a controller. The fishing UI
		/// asset is added after de-duplication.
		/// </summary>
		public static IEnumerable<string> GetAllAssets(object config)
		{
			List<string> assets = new FishingDef(config.Opt<object>(FISHING_CONFIG_PATH)).AllAssets.Distinct().ToList();
			assets.Add("FishingUI");
			return assets;
		}

		public void Init(FishingAction fishingAction)
		{
			this.fishingAction = fishingAction;
			fishingDef = new FishingDef(KittyDataManager.Config.Opt<object>(FISHING_CONFIG_PATH));
			fishingModel = new FishingModel();
			ValidateAll();
		}

		private void ValidateAll()
		{
			// Trimming finished chunks first means the width ahead is measured from the current
			// front chunk.
			RemoveOldChunks();
			AddNewChunks();
		}

		public CatchableVO CatchCatchable(int chunkIndex, string catchableGuid, FishingToolDef fishingToolDef)
		{
			if (chunkIndex >= fishingModel.Chunks.Count)
			{
				logger.Error("chunk index out of range");
			}
			ChunkModel chunkModel = fishingModel.Chunks[chunkIndex];
			CatchableVO catchableVO = new CatchableVO();
			IList<string> caughtCatchables = chunkModel.CaughtCatchables;
			IDictionary<string, string> revealedCatchables = chunkModel.RevealedCatchables;
			// The guid is recorded as caught before the fish id is resolved.
			caughtCatchables.Add(catchableGuid);
			// A revealed spot keeps the fish the radar showed and leaves the revealed map. An
			// unrevealed spot gets a fresh weighted draw.
			if (revealedCatchables.ContainsKey(catchableGuid))
			{
				catchableVO.FishId = revealedCatchables[catchableGuid];
				revealedCatchables.Remove(catchableGuid);
			}
			else
			{
				catchableVO.FishId = GetFishId();
			}
			chunkModel.CaughtCatchables = caughtCatchables;
			chunkModel.RevealedCatchables = revealedCatchables;
			catchableVO.GreatCatch = FishingManager.IsGreatCatch(fishingToolDef);
			// A normal catch yields 1 fish, and a great catch yields
			// FishingManager.GreatCatchAmount.
			catchableVO.FishAmount = ((!catchableVO.GreatCatch) ? 1 : FishingManager.GreatCatchAmount);
			catchableVO.Caught = true;
			// The inventory change is applied only when the manager returns a delta context.
			IDeltaContext deltaContext = InventoryManager.AddFishingInventoryItem(catchableVO.FishId, catchableVO.FishAmount);
			if (deltaContext != null)
			{
				deltaContext.Apply();
			}
			ActionTracker.Track(ActionTracker.ConstructPath("num-fish-caught"), catchableVO.FishAmount, true);
			return catchableVO;
		}

		/// <summary>
		/// The drawn id is stored under the guid, so a later CatchCatchable or a chunk rebuild uses
		/// the same fish.
		/// </summary>
		public CatchableVO RevealFish(int chunkIndex, string catchableGuid, FishingToolDef fishingToolDef)
		{
			ChunkModel chunkModel = fishingModel.Chunks[chunkIndex];
			string fishId = GetFishId();
			IDictionary<string, string> revealedCatchables = chunkModel.RevealedCatchables;
			revealedCatchables.Add(catchableGuid, fishId);
			chunkModel.RevealedCatchables = revealedCatchables;
			return new CatchableVO(fishId, false, 0, false);
		}

		/// <summary>
		/// Marks a catchable as removed so that ChunkView skips it when the chunk is rebuilt.
		/// </summary>
		public void RemoveFish(int chunkIndex, string catchableGuid)
		{
			ChunkModel chunkModel = fishingModel.Chunks[chunkIndex];
			IList<string> removedCatchables = chunkModel.RemovedCatchables;
			removedCatchables.Add(catchableGuid);
			chunkModel.RemovedCatchables = removedCatchables;
		}

		/// <summary>
		/// An out-of-range chunk index is logged, and the call returns without changes.
		/// </summary>
		public void DestroyDebris(int chunkIndex, string obstacleGuid)
		{
			if (chunkIndex >= fishingModel.Chunks.Count)
			{
				logger.Error("chunk index out of range");
				return;
			}
			ChunkModel chunkModel = fishingModel.Chunks[chunkIndex];
			IList<string> destroyedDebris = chunkModel.DestroyedDebris;
			destroyedDebris.Add(obstacleGuid);
			chunkModel.DestroyedDebris = destroyedDebris;
		}

		/// <summary>
		/// Distance and ChunkDist both grow by dist. New chunks are created before FISH_MOVE_EVENT
		/// is dispatched, and finished ones are removed after it.
		/// </summary>
		public void Move(float dist)
		{
			fishingModel.Distance += dist;
			fishingModel.ChunkDist += dist;
			AddNewChunks();
			GlobalEventDispatcher.DispatchEvent("FISH_MOVE_EVENT", dist);
			RemoveOldChunks();
		}

		/// <summary>
		/// Returns null when the weighted draw gives no fish definition.
		/// </summary>
		public string GetFishId()
		{
			FishItemDef weightedRandomFishItemDef = FishingManager.GetWeightedRandomFishItemDef();
			if (weightedRandomFishItemDef != null)
			{
				return weightedRandomFishItemDef.Id;
			}
			return null;
		}

		private void AddNewChunks()
		{
			while (NewChunkNeeded())
			{
				int chunkCount = fishingModel.Chunks.Count;
				CreateNewChunk();
				// No chunk is allowed at the player's level.
				if (fishingModel.Chunks.Count == chunkCount)
				{
					break;
				}
			}
		}

		/// <summary>
		/// ChunkDist is the distance into the first chunk. Each finished chunk at the front takes
		/// off its width. Example: widths 20 and 30, ChunkDist 27: the first finishes (27 &gt; 25)
		/// and leaves 7. Index i stays 0 while the list shrinks, so i is always the current
		/// front.
		/// </summary>
		private void RemoveOldChunks()
		{
			float chunkDist = fishingModel.ChunkDist;
			for (int i = 0; i < fishingModel.Chunks.Count;)
			{
				ChunkModel model = fishingModel.Chunks[i];
				if (IsChunkComplete(model.DefId, chunkDist))
				{
					ChunkDef chunkDef = fishingDef.Chunks[model.DefId];
					chunkDist -= chunkDef.Width;
					fishingModel.RemoveChunk(i);
					GlobalEventDispatcher.DispatchEvent("FISH_CHUNK_REMOVED", i);
				}
				else
				{
					break;
				}
			}
			// Writes back the remainder, so ChunkDist again measures the distance into the new
			// front chunk.
			fishingModel.ChunkDist = chunkDist;
		}

		private bool IsChunkComplete(string chunkId, float distFromStart)
		{
			ChunkDef chunkDef = fishingDef.Chunks[chunkId];
			// FISH_DESPAWN_X is negative, so a chunk ends 5 units past its width.
			return distFromStart > chunkDef.Width - FISH_DESPAWN_X;
		}

		/// <summary>
		/// The width ahead is the front chunk's width minus the distance into it, plus the full
		/// width of every later chunk. Example: with widths 20 and 30 and a ChunkDist of 12, the
		/// width ahead is 8 + 30 = 38, which is under 45, so another chunk is needed.
		/// </summary>
		private bool NewChunkNeeded()
		{
			if (fishingModel.Chunks.Count == 0)
			{
				return true;
			}
			float lengthAhead = fishingDef.Chunks[fishingModel.Chunks[0].DefId].Width - fishingModel.ChunkDist;
			for (int i = 1; i < fishingModel.Chunks.Count; i++)
			{
				lengthAhead += fishingDef.Chunks[fishingModel.Chunks[i].DefId].Width;
			}
			return lengthAhead < MIN_CHUNKS_SIZE;
		}

		/// <summary>
		/// Draws from a shuffled list of chunks allowed at the player's level until it runs out, so
		/// each comes once before any repeats. The chunk just added is left out at each refill, so
		/// none repeats right after itself, unless it is the only one allowed.
		/// </summary>
		private void CreateNewChunk()
		{
			int level = PlayerModel.Instance.Level;
			string chunkId = null;
			if (randomNoRepeatChunksIds.Count == 0)
			{
				string curChunkId = string.Empty;
				if (fishingModel.Chunks.Count > 0)
				{
					curChunkId = fishingModel.Chunks.Last().DefId;
				}
				// Ordering by Random.value shuffles the ids of the eligible chunks.
				randomNoRepeatChunksIds = (
					from kvp in fishingDef.Chunks.Where((kvp) => kvp.Value.LevelRange.IsWithin(level, true, true, null))
					orderby Random.value
					select kvp.Key
					).ToList();
				if (randomNoRepeatChunksIds.Count > 1)
				{
					randomNoRepeatChunksIds.Remove(curChunkId);
				}
			}
			if (randomNoRepeatChunksIds.Count != 0)
			{
				// Takes the last id so the removal does not shift the rest of the list.
				chunkId = randomNoRepeatChunksIds[randomNoRepeatChunksIds.Count - 1];
				randomNoRepeatChunksIds.RemoveAt(randomNoRepeatChunksIds.Count - 1);
			}
			if (!string.IsNullOrEmpty(chunkId))
			{
				fishingModel.AddChunk(chunkId);
				// The event carries the new chunk's index, which is the last in the list.
				GlobalEventDispatcher.DispatchEvent("FISH_CHUNK_CREATED", fishingModel.Chunks.Count - 1);
			}
			else
			{
				logger.Error("Cannot find legal chunk for player");
			}
		}
	}
}
