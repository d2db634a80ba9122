/*
 * Holds one UI object's per-state data. It forwards save, show, add and delete requests, keyed by
 * state index, to its UIStateDataContainer, passing its own GameObject where data is read or
 * written.
 */
namespace Kitty.UI.State {

	using UnityEngine;

	public class UIStateElement : MonoBehaviour {
		[SerializeField] UIStateDataContainer stateDataContainer;

		public void SaveState(int stateIndex) {
			stateDataContainer.StoreData(stateIndex, this.gameObject);
		}

		public void ShowState(int stateIndex) {
			stateDataContainer.ApplyData(stateIndex, this.gameObject);
		}

		/// <summary>
		/// Adds a new slot and fills it at once with the object's current look.
		/// </summary>
		public void StateAdded(int stateIndex) {
			stateDataContainer.AddData();
			stateDataContainer.StoreData(stateIndex, this.gameObject);
		}

		public void StateDeleted(int stateIndex) {
			stateDataContainer.DeleteData(stateIndex);
		}

		/// <summary>
		/// Drops all stored states by replacing the container with an empty one.
		/// </summary>
		public void ResetAll() {
			stateDataContainer = new UIStateDataContainer();
		}
	}
}
