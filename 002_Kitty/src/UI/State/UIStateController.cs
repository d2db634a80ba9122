/*
 * Switches a UI between named states. ChangeState finds the name's position in the serialized
 * states array and tells each non-null UIStateElement to show the data stored at that index.
 * States are addressed only by array position, so every element's stored data must follow the
 * order of the states array.
 */
namespace Kitty.UI.State {

	using Core;
	using UnityEngine;

	public class UIStateController : MonoBehaviour {
		[SerializeField] string[] states = new string[0];
		[SerializeField] UIStateElement[] elements = new UIStateElement[0];

		/// <summary>
		/// -1 means no state has been shown yet, and CurrentStateName returns null for it.
		/// </summary>
		int currentState = -1;

		public int CurrentState { get { return currentState; } }
		public string CurrentStateName { get { return (CurrentState != -1) ? states[CurrentState] : null; } }
		public string[] States { get { return states; } }
		public UIStateElement[] Elements { get { return elements; } }


		/// <summary>
		/// If the name is not found, an error is logged and currentState and all elements are left
		/// unchanged.
		/// </summary>
		public void ChangeState(string stateId) {
			int stateIndex = ObjectUtils.IndexOf(this.states, stateId);

			if(stateIndex == -1) {
                Debug.LogError("No State Named: " + stateId);
                return;
			}
			
			this.currentState = stateIndex;

			foreach(var element in this.elements) {
				if(element == null) {
                    Debug.LogWarning(this.transform.name + " has a null state element");
                    continue;
				}

				element.ShowState(this.CurrentState);
			}
		}

		public bool HasState(string state) {
			return ObjectUtils.IndexOf(this.states, state) != -1;
		}
	}
}
