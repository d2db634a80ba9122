using System;
using System.Collections.Generic;
using UnityEngine;
using Core;

namespace Kitty.Managers
{
	/// <summary>
	/// Runs the top-level game states ("Landing", "World", "Visit"), which are registered by name,
	/// and owns the UI root their containers live under.
	/// </summary>
	public class KittyGameStateController : MonoBehaviour
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<KittyGameStateController>();
		private static readonly Dictionary<string, Func<BaseGameState>> stateFactories = new Dictionary<string, Func<BaseGameState>>();
		private static KittyGameStateController instance;

		private InputManager inputManager;
		private bool debugMenuEnabled;

		public static KittyGameStateController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("KittyGameStateController").AddComponent<KittyGameStateController>();
				}
				return instance;
			}
		}

		public static void RegisterState(string name, Func<BaseGameState> factory)
		{
			stateFactories[name] = factory;
		}

		public BaseGameState CurrentState { get; private set; }

		/// <summary>The "UIRoot" object; state containers are parented under it.</summary>
		public Transform UIRootTransform { get; private set; }

		/// <summary>"UIRoot/Overlay", a UIPanel for overlays above the state's UI.</summary>
		public Transform OverlayContainer { get; private set; }

		/// <summary>
		/// Leaves the current state (OnExit, then its container is disposed and destroyed, and its
		/// assets unloaded unless unloadAssets is false, as for a reload) and enters a new state
		/// made by the factory registered under name: OnInit, OnLoad, then once loaded OnEnter and
		/// the container's Begin.
		/// </summary>
		public void ChangeState(string name, PropertyContainer data = null, bool unloadAssets = true)
		{
			Func<BaseGameState> factory;
			if (!stateFactories.TryGetValue(name, out factory))
			{
				logger.Error("No game state registered as '{0}'", name);
				return;
			}

			BaseGameState previous = CurrentState;
			CurrentState = null;
			if (previous != null)
			{
				if (previous.entered)
				{
					previous.OnExit();
				}
				if (previous.container != null)
				{
					previous.container.Dispose();
					Destroy(previous.container.gameObject);
					previous.container = null;
				}
				if (unloadAssets)
				{
					previous.UnloadAssets();
				}
			}

			BaseGameState state = factory();
			state.Name = name;
			state.stateData = data ?? new PropertyContainer();
			state.controller = this;
			CurrentState = state;
			state.OnInit();
			state.OnLoad();
		}

		public void ToggleDebugMenu(bool enabled)
		{
			debugMenuEnabled = enabled;
		}

		internal void OnStateLoaded(BaseGameState state)
		{
			if (state != CurrentState || state.entered)
			{
				return;
			}
			state.entered = true;
			state.OnEnter();
			if (state == CurrentState && state.container != null)
			{
				state.container.Begin();
			}
		}

		void Awake()
		{
			instance = this;
			UIRootTransform = new GameObject("UIRoot").transform;
			GameObject overlay = new GameObject("Overlay");
			overlay.transform.SetParent(UIRootTransform, false);
			overlay.AddComponent<UIPanel>();
			OverlayContainer = overlay.transform;

			inputManager = InputManager.Instance;
			inputManager.BackButtonPressed += OnBackButtonPressed;
		}

		void Update()
		{
			BaseGameState state = CurrentState;
			if (state == null || !state.entered)
			{
				return;
			}
			state.Update(Time.deltaTime);
			if (state == CurrentState && state.container != null)
			{
				state.container.OnUpdate(Time.deltaTime);
			}
		}

		void OnDestroy()
		{
			if (inputManager != null)
			{
				inputManager.BackButtonPressed -= OnBackButtonPressed;
			}
			if (UIRootTransform != null)
			{
				Destroy(UIRootTransform.gameObject);
			}
			if (instance == this)
			{
				instance = null;
			}
		}

		private void OnBackButtonPressed(object sender, EventArgs e)
		{
			if (CurrentState != null && CurrentState.entered)
			{
				CurrentState.HandleBackButton();
			}
		}
	}
}
