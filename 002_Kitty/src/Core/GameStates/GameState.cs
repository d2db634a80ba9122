using System.Collections.Generic;
using Kitty.Managers;
using UnityEngine;
using AM = Core.AssetManager.AssetManager;

namespace Core
{
	/// <summary>
	/// A top-level game state run by KittyGameStateController: OnInit, OnLoad, (loaded) OnEnter,
	/// Update each frame, OnExit.
	/// </summary>
	public abstract class BaseGameState
	{
		/// <summary>The name the state was registered and entered under.</summary>
		public string Name { get; internal set; }

		/// <summary>The data ChangeState was given; never null.</summary>
		protected internal PropertyContainer stateData = new PropertyContainer();
		protected internal KittyGameStateController controller;

		internal BaseGameStateContainer container;
		internal bool entered;

		public virtual void OnInit()
		{
		}

		/// <summary>
		/// Must end in OnLoaded, at once or later.
		/// </summary>
		public virtual void OnLoad()
		{
			OnLoaded();
		}

		/// <summary>
		/// Tells the controller the state is loaded, so it enters it.
		/// </summary>
		protected virtual void OnLoaded()
		{
			if (controller != null)
			{
				controller.OnStateLoaded(this);
			}
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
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

		public virtual void Update(float elapsed)
		{
		}

		internal virtual void UnloadAssets()
		{
		}
	}

	/// <summary>
	/// A game state with a UI container of type T. OnLoad loads AssetKeysToLoad; OnLoaded then
	/// instantiates the container from ContainerAssetId under the controller's UI root and resets
	/// it.
	/// </summary>
	public abstract class GameState<T> : BaseGameState where T : BaseGameStateContainer
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger("GameState");

		private Core.AssetManager.AssetLoadProxy loadProxy;

		public T Container
		{
			get { return container as T; }
		}

		/// <summary>
		/// The asset id the container is instantiated from.
		/// </summary>
		protected virtual string ContainerAssetId
		{
			get { return typeof(T).Name; }
		}

		/// <summary>
		/// A new list on each get, so overrides add to the base list.
		/// </summary>
		public virtual List<string> AssetKeysToLoad
		{
			get { return new List<string> { ContainerAssetId }; }
		}

		public override void OnLoad()
		{
			// A failed load is logged and the state goes on: every id can still be instantiated.
			loadProxy = AM.Instance.LoadAssetsAsync(AssetKeysToLoad, proxy => OnAssetsLoaded(), error =>
			{
				logger.Error("State {0} could not load its assets: {1}", Name, error.Message);
				OnAssetsLoaded();
			});
		}

		protected override void OnLoaded()
		{
			T instance = AM.Instance.Instantiate<T>(ContainerAssetId);
			instance.transform.SetParent(controller.UIRootTransform, false);
			instance.state = this;
			container = instance;
			instance.Reset();
			base.OnLoaded();
		}

		internal override void UnloadAssets()
		{
			if (loadProxy != null)
			{
				AM.Instance.UnloadAssets(loadProxy.LoadId);
				loadProxy = null;
			}
		}

		private void OnAssetsLoaded()
		{
			// A state left while loading goes no further.
			if (controller != null && controller.CurrentState == this)
			{
				OnLoaded();
			}
		}
	}
}
