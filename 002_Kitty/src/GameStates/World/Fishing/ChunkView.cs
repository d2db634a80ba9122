/*
 * Builds and owns the objects of one fishing chunk. Init positions the chunk and instantiates a
 * view for each catchable and obstacle in the chunk definition. It skips what the saved chunk
 * model marks as caught, removed or destroyed, and gives each view RemoveChunkObject as its
 * removal callback. A catchable already revealed in the model gets its fish id before its view is
 * initialised. Views stay in chunkObjects until RemoveChunkObject or Dispose tears them down.
 */
using System;
using System.Collections.Generic;
using Kitty.DataModel.Fishing;
using gs;
using gs.log;
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
	public class ChunkView : MonoBehaviour
	{
		private static readonly gs.log.Logger logger = LoggerFactory.GetLogger<ChunkView>();

		/// <summary>
		/// The chunk's position in the controller's chunk list. It is passed to each object so that
		/// tool use reaches the matching ChunkModel.
		/// </summary>
		private int index;

		private List<ChunkObjectView> chunkObjects = new List<ChunkObjectView>();

		public List<ChunkObjectView> ChunksObjects
		{
			get
			{
				return chunkObjects;
			}
		}

		public void Init(FishingRoot root, ChunkDef chunkDef, ChunkModel chunkModel, int index, Vector3 spawnPoint)
		{
			this.index = index;
			transform.position = spawnPoint;
			IDictionary<string, CatchableDef> catchables = chunkDef.Catchables;
			foreach (string catchableGuid in catchables.Keys)
			{
				// Caught and removed catchables are not spawned again when the chunk is rebuilt.
				if (chunkModel.CaughtCatchables.Contains(catchableGuid) || chunkModel.RemovedCatchables.Contains(catchableGuid))
				{
					continue;
				}
				CatchableVO catchableVO = new CatchableVO();
				string fishId;
				// A radar reveal saved in the model restores the same fish id.
				if (chunkModel.RevealedCatchables.TryGetValue(catchableGuid, out fishId))
				{
					catchableVO.FishId = fishId;
				}
				GameObject catchableObject;
				// The continue runs only when both the instantiation and the component lookup
				// succeed. Any other path reaches the error log.
				if (Core.AssetManager.AssetManager.Instance.TryInstantiate<GameObject>(catchables[catchableGuid].AssetId, out catchableObject))
				{
					CatchableView catchableView = catchableObject.GetComponent<CatchableView>();
					if (catchableView != null)
					{
						catchableView.gameObject.SetActive(true);
						// Parenting happens before Init, because Init sets localPosition from the
						// definition and that position must be relative to this chunk.
						catchableView.transform.SetParent(transform, false);
						catchableView.Init(index, catchableGuid, RemoveChunkObject, catchableVO, catchables[catchableGuid]);
						chunkObjects.Add(catchableView);
						continue;
					}
				}
				logger.Error("Failed to load catchable asset with ID {0}", catchables[catchableGuid].AssetId);
			}
			foreach (KeyValuePair<string, ObstacleDef> obstacle in chunkDef.Obstacles)
			{
				// Destroyed debris stays gone when the chunk is rebuilt.
				if (chunkModel.DestroyedDebris.Contains(obstacle.Key))
				{
					continue;
				}
				GameObject obstacleObject;
				if (Core.AssetManager.AssetManager.Instance.TryInstantiate<GameObject>(obstacle.Value.AssetId, out obstacleObject))
				{
					ObstacleView obstacleView = obstacleObject.GetComponent<ObstacleView>();
					if (obstacleView != null)
					{
						obstacleView.gameObject.SetActive(true);
						obstacleView.transform.SetParent(transform, false);
						obstacleView.Init(index, obstacle.Key, RemoveChunkObject, obstacle.Value);
						chunkObjects.Add(obstacleView);
						continue;
					}
				}
				logger.Error("Failed to load obstacle asset with ID {0}", obstacle.Value.AssetId);
			}
		}

		/// <summary>
		/// Disposes every object. chunkObjects is null afterwards, so this view's other methods can
		/// no longer run.
		/// </summary>
		public void Dispose()
		{
			foreach (ChunkObjectView chunkObject in chunkObjects)
			{
				chunkObject.Dispose();
			}
			chunkObjects.Clear();
			chunkObjects = null;
		}

		/// <summary>
		/// Keeps each object's ChunkIndex equal to the chunk's new index.
		/// </summary>
		public void UpdateChunkIndex(int newIndex)
		{
			index = newIndex;
			foreach (ChunkObjectView chunkObject in chunkObjects)
			{
				chunkObject.ChunkIndex = index;
			}
		}

		/// <summary>
		/// Disposes the first object with that guid, destroys its GameObject and drops it from the
		/// list. An unknown guid does nothing.
		/// </summary>
		private void RemoveChunkObject(string guid)
		{
			for (int i = 0; i < chunkObjects.Count; i++)
			{
				if (chunkObjects[i].Guid == guid)
				{
					chunkObjects[i].Dispose();
					Destroy(chunkObjects[i].gameObject);
					chunkObjects.RemoveAt(i);
					break;
				}
			}
		}
	}
}
