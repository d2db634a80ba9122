using Kitty.DataModel.Buildings;
using UnityEngine;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building standing in the world; BuildingManager sets its model.
	/// </summary>
	public class BaseBuilding : MonoBehaviour
	{
		public BaseBuildingModel Model { get; set; }

		/// <summary>
		/// The world bounds of the building's renderers (around its position when it has none).
		/// </summary>
		public Bounds GetBounds(bool includeInactive)
		{
			Bounds bounds = new Bounds(transform.position, Vector3.zero);
			foreach (Renderer buildingRenderer in GetComponentsInChildren<Renderer>(includeInactive))
			{
				bounds.Encapsulate(buildingRenderer.bounds.min);
				bounds.Encapsulate(buildingRenderer.bounds.max);
			}
			return bounds;
		}

		public void EnableColliders()
		{
			foreach (Collider buildingCollider in GetComponentsInChildren<Collider>(true))
			{
				buildingCollider.enabled = true;
			}
		}
	}
}
