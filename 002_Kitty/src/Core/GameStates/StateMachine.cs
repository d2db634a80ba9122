using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	public class StateDataValidator
	{
		public StateDataValidator(string key, Type type)
		{
			Key = key;
			Type = type;
		}

		public string Key { get; private set; }
		public Type Type { get; private set; }
	}

	/// <summary>
	/// A state of a StateMachine; Owner, stateMachine and stateData are set when it is entered.
	/// </summary>
	public abstract class State<T>
	{
		public T Owner { get; internal set; }

		protected internal StateMachine<T> stateMachine;
		protected internal PropertyContainer stateData;

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
		{
		}

		/// <summary>
		/// Called when the state above this one has been popped.
		/// </summary>
		public virtual void Resume()
		{
		}

		public virtual void Update(float elapsed)
		{
		}

		public virtual void OnStateMachineEvent(string e, PropertyContainer data)
		{
		}

		/// <summary>
		/// True when the state consumed the back button.
		/// </summary>
		public virtual bool HandleBackButton()
		{
			return false;
		}

		/// <summary>
		/// Leaves the machine: popped when on top, else taken out of the stack.
		/// </summary>
		public virtual void Complete()
		{
			if (stateMachine != null)
			{
				stateMachine.RemoveState(this);
			}
		}

		/// <summary>
		/// Throws a UnityException when a key is missing or its value is not of the given type.
		/// </summary>
		protected void AssertStateData(List<StateDataValidator> validators)
		{
			foreach (StateDataValidator validator in validators)
			{
				object value;
				if (stateData == null || !stateData.TryGetValue(validator.Key, out value) || !validator.Type.IsInstanceOfType(value))
				{
					throw new UnityException(string.Format("State data '{0}' is missing or not a {1}", validator.Key, validator.Type.Name));
				}
			}
		}
	}

	/// <summary>
	/// A stack of states: the top one is current; states below wait until it is popped.
	/// </summary>
	public class StateMachine<T>
	{
		private readonly T owner;
		private readonly List<State<T>> stack = new List<State<T>>();

		public StateMachine(T owner)
		{
			this.owner = owner;
		}

		public State<T> CurrentState
		{
			get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
		}

		public void PushState(State<T> newState)
		{
			PushState(newState, null);
		}

		public void ChangeState(State<T> newState)
		{
			ChangeState(newState, null);
		}

		public virtual void PushState(State<T> newState, PropertyContainer stateData)
		{
			Enter(newState, stateData);
		}

		/// <summary>
		/// Exits every state (clearStack) or only the current one, then enters the new state.
		/// </summary>
		public virtual void ChangeState(State<T> newState, PropertyContainer stateData, bool clearStack = true)
		{
			if (clearStack)
			{
				ExitAll();
			}
			else if (CurrentState != null)
			{
				Exit(CurrentState);
			}
			Enter(newState, stateData);
		}

		/// <summary>
		/// Exits the current state and resumes the one below.
		/// </summary>
		public void PopState()
		{
			if (CurrentState == null)
			{
				return;
			}
			Exit(CurrentState);
			if (CurrentState != null)
			{
				CurrentState.Resume();
			}
		}

		public void DispatchEvent(string e, PropertyContainer data = null)
		{
			if (CurrentState != null)
			{
				CurrentState.OnStateMachineEvent(e, data);
			}
		}

		public bool HandleBackButton()
		{
			return CurrentState != null && CurrentState.HandleBackButton();
		}

		public void Update(float elapsed)
		{
			if (CurrentState != null)
			{
				CurrentState.Update(elapsed);
			}
		}

		public void Dispose()
		{
			ExitAll();
		}

		internal void RemoveState(State<T> state)
		{
			if (state == CurrentState)
			{
				PopState();
			}
			else if (stack.Contains(state))
			{
				Exit(state);
			}
		}

		private void Enter(State<T> state, PropertyContainer stateData)
		{
			state.Owner = owner;
			state.stateMachine = this;
			state.stateData = stateData ?? new PropertyContainer();
			stack.Add(state);
			state.OnEnter();
		}

		private void Exit(State<T> state)
		{
			stack.Remove(state);
			state.OnExit();
		}

		private void ExitAll()
		{
			while (CurrentState != null)
			{
				Exit(CurrentState);
			}
		}
	}
}
