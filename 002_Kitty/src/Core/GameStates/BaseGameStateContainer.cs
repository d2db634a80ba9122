using UnityEngine;

namespace Core
{
	/// <summary>
	/// The UI object of a game state: Reset after the state has loaded, Begin on enter, OnUpdate
	/// each frame, Dispose on exit (then it is destroyed).
	/// </summary>
	public class BaseGameStateContainer : MonoBehaviour
	{
		internal BaseGameState state;

		public virtual void Reset()
		{
		}

		public virtual void Begin()
		{
		}

		public virtual void OnUpdate(float elapsed)
		{
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Sends the event to the owning state's OnStateMachineEvent.
		/// </summary>
		public void DispatchEvent(string e, PropertyContainer data = null)
		{
			if (state != null)
			{
				state.OnStateMachineEvent(e, data);
			}
		}
	}
}
