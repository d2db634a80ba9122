/*
 * Base view for anything placed in a fishing chunk, catchables and obstacles alike. Init sets its
 * chunk index, guid and local transform from a definition, then collects the renderers to tint and
 * saves their starting colours for SetSelection. Trigger overlaps with an ObstacleView are tracked
 * as obstructions. Each one is subscribed to that obstacle's ObjectRemovedEvent, so the entry
 * drops out when the obstacle goes away. OnComplete ends an object's life by notifying subscribers
 * and then calling the removal callback given by the owning chunk. The targeting and tool methods
 * default to refusing every tool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Kitty.DataModel.Fishing;

namespace Kitty.GameStates.World.Fishing
{
	public class ChunkObjectView : MonoBehaviour
	{
		[SerializeField]
		protected Renderer[] renderersToHighlight;

		[SerializeField]
		protected Color validSelectColor = Color.green;

		[SerializeField]
		protected Color invalidSelectColor = Color.red;

		/// <summary>
		/// Holds one saved colour per entry in renderersToHighlight, in the same order. It is null
		/// before Init and after Dispose, and then the base SetSelection does nothing.
		/// </summary>
		protected Color[] defaultColors;

		/// <summary>
		/// Supplied by the owning chunk and called with Guid to take this object out of it.
		/// </summary>
		private Action<string> removeObject;

		/// <summary>
		/// Obstacles currently overlapping this object's trigger. OnTriggerEnter checks Contains,
		/// so the list holds no duplicates.
		/// </summary>
		private List<ChunkObjectView> obstructions = new List<ChunkObjectView>();

		/// <summary>
		/// ChunkView.UpdateChunkIndex rewrites this when the chunk's position in the list changes.
		/// </summary>
		public int ChunkIndex { get; set; }

		public string Guid { get; private set; }

		public List<ChunkObjectView> Obstructions
		{
			get
			{
				return obstructions;
			}
		}

		public event Action<ChunkObjectView> ObjectRemovedEvent;

		public void Init(int chunkIndex, string guid, Action<string> removeObject, ChunkObjectDef def)
		{
			ChunkIndex = chunkIndex;
			Guid = guid;
			this.removeObject = removeObject;
			transform.localPosition = def.Position;
			transform.localRotation = def.Rotation;
			// When no renderers are set in the inspector, every child renderer whose material has
			// _Color is used, because SetSelection writes material.color.
			if (renderersToHighlight.Length == 0)
			{
				renderersToHighlight = GetComponentsInChildren<Renderer>().Where((Renderer x) => x.material.HasProperty("_Color")).ToArray();
			}
			// In Unity, reading .material gives each renderer its own material instance, so later
			// tints do not change shared materials.
			defaultColors = renderersToHighlight.Select((Renderer x) => x.material.color).ToArray();
		}

		/// <summary>
		/// Unsubscribes from every tracked obstacle, so a later removal of that obstacle does not
		/// call back into this disposed view.
		/// </summary>
		public virtual void Dispose()
		{
			defaultColors = null;
			foreach (ChunkObjectView obstruction in obstructions)
			{
				obstruction.ObjectRemovedEvent -= RemoveObstacle;
			}
			obstructions.Clear();
			removeObject = null;
		}

		/// <summary>
		/// Listeners are told before removeObject runs, because the chunk's removeObject disposes
		/// and destroys this view.
		/// </summary>
		public void OnComplete()
		{
			if (this.ObjectRemovedEvent != null)
			{
				this.ObjectRemovedEvent(this);
			}
			if (removeObject != null)
			{
				removeObject(Guid);
			}
		}

		public virtual void SetSelection(ChunkObjectSelection selection)
		{
			if (defaultColors == null)
			{
				return;
			}
			for (int i = 0; i < renderersToHighlight.Length; i++)
			{
				switch (selection)
				{
				case ChunkObjectSelection.None:
					renderersToHighlight[i].material.color = defaultColors[i];
					break;
				case ChunkObjectSelection.Valid:
					renderersToHighlight[i].material.color = validSelectColor;
					break;
				case ChunkObjectSelection.Invalid:
					renderersToHighlight[i].material.color = invalidSelectColor;
					break;
				}
			}
		}

		public bool IsObjectObstructed()
		{
			return obstructions.Count > 0;
		}

		public virtual bool CanBeTargeted(FishingToolDef.ToolAction toolAction)
		{
			return false;
		}

		public virtual bool IsValidTarget(FishingToolDef.ToolAction toolAction)
		{
			return false;
		}

		public virtual void UseTool(FishingToolDef fishingToolDef, FishingController controller, Action actionComplete)
		{
			actionComplete();
		}

		private void OnTriggerEnter(Collider other)
		{
			// GetComponentInParent also finds the ObstacleView when the collider sits on one of
			// its children.
			ObstacleView obstacle = other.GetComponentInParent<ObstacleView>();
			if (obstacle != null && !obstructions.Contains(obstacle))
			{
				obstructions.Add(obstacle);
				obstacle.ObjectRemovedEvent += RemoveObstacle;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			ObstacleView obstacle = other.GetComponentInParent<ObstacleView>();
			if (obstacle != null && obstructions.Contains(obstacle))
			{
				RemoveObstacle(obstacle);
			}
		}

		/// <summary>
		/// Serves both as the event handler and as the trigger-exit step, so it unsubscribes before
		/// removing the entry.
		/// </summary>
		private void RemoveObstacle(ChunkObjectView objectView)
		{
			objectView.ObjectRemovedEvent -= RemoveObstacle;
			obstructions.Remove(objectView);
		}
	}
}
