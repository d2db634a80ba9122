using System;
using System.Collections.Generic;
using Core;
using Core.AssetManager;
using gs.data;
using Kitty.DataModel;
using Kitty.DataModel.Buildings;
using Kitty.Events;
using Kitty.Managers;
using Kitty.Timing;
using UnityEngine;

namespace Kitty.GameStates.World.Buildings
{
	/// <summary>
	/// A building standing in the world; BuildingManager sets its model. Its state (the world's "buildings.&lt;id&gt;") holds
	/// "x"/"z" (its place), "orientation", "state" (Constructing while built), "timer" (its construction timer), "ready" (built,
	/// waiting to be unwrapped) and "muck" (covered in muck). A tap selects it: it shows its menu (the timer widget
	/// while built, the swipe menu while mucky) until another selection or a tap elsewhere deselects it.
	/// </summary>
	public class BaseBuilding : MonoBehaviour
	{
		public const string SELECTED_BUILDING_CIRCLE_ASSET_ID = "SelectedBuildingCircle";

		private static readonly Vector3 ALERT_OFFSET = new Vector3(0f, 2f, 0f);

		private static SelectedBuildingCircle selectedBuildingCircle;

		// The collider a tap hits (the prefab's).
		[SerializeField] private Collider selectionCollider;

		private Action hideMenu;

		public static BaseBuilding SelectedBuilding { get; private set; }

		public BaseBuildingModel Model { get; set; }

		public BuildingDef Def
		{
			get { return BuildingManager.GetBuildingDef(Data.Opt(State, "defid", Model.Id)); }
		}

		private IDictionary<string, object> worldState;

		/// <summary>The building's entry in the state of the world it stands in (the current one when first read).</summary>
		protected IDictionary<string, object> State
		{
			get
			{
				worldState = worldState ?? WorldManager.CurrentWorld.Model.State;
				return Data.GetOSD(worldState, "buildings." + Model.Id, Data.Obj());
			}
		}

		/// <summary>
		/// A tap's ray: a kitten shows its description, a building is selected, a chest is offered for opening,
		/// anything else deselects. True when the tap hit one of them.
		/// </summary>
		public static bool SelectAt(Ray ray)
		{
			RaycastHit hit;
			Transform tapped = Physics.Raycast(ray, out hit) ? hit.transform : null;
			Kitten kitten = tapped != null ? tapped.GetComponentInParent<Kitten>() : null;
			BaseBuilding building = tapped != null ? tapped.GetComponentInParent<BaseBuilding>() : null;
			Lockbox lockbox = tapped != null ? tapped.GetComponentInParent<Lockbox>() : null;
			Select(building);
			if (kitten != null)
			{
				WorldUI.Instance.ShowKittenDescriptionMenu(kitten);
			}
			else
			{
				WorldUI.Instance.HideKittenDescriptionMenu();
			}
			if (lockbox != null)
			{
				lockbox.OnTapped();
			}
			return kitten != null || building != null || lockbox != null;
		}

		/// <summary>
		/// Deselects the selected building (hiding its menu), then selects this one (null for none) when its menu
		/// opens. The ring follows the selection.
		/// </summary>
		public static void Select(BaseBuilding building)
		{
			if (building != null && building == SelectedBuilding)
			{
				return;
			}
			BaseBuilding previous = SelectedBuilding;
			SelectedBuilding = null;
			if (previous != null && previous.hideMenu != null)
			{
				Action hide = previous.hideMenu;
				previous.hideMenu = null;
				hide();
			}
			if (building != null && (building.hideMenu = building.ShowMenuForState()) != null)
			{
				SelectedBuilding = building;
				GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_SELECTED, building);
			}
			if (selectedBuildingCircle == null && SelectedBuilding != null)
			{
				selectedBuildingCircle = AssetManager.Instance.Instantiate<GameObject>(SELECTED_BUILDING_CIRCLE_ASSET_ID).GetComponent<SelectedBuildingCircle>();
				selectedBuildingCircle.transform.SetParent(WorldUI.Instance.transform, false);
			}
			if (selectedBuildingCircle != null)
			{
				selectedBuildingCircle.gameObject.SetActive(SelectedBuilding != null);
				selectedBuildingCircle.Building = SelectedBuilding;
			}
		}

		/// <summary>
		/// Shows the building's own menu; returns what hides it when the building is deselected, or null when the
		/// building does not stay selected (no menu, or one that closes itself).
		/// </summary>
		protected virtual Action ShowMenu()
		{
			return null;
		}

		protected ITimer GetTimer()
		{
			string timerId = Data.Opt<string>(State, "timer");
			// Null once the world is left: the building still updates until its deferred destroy.
			return timerId == null || WorldTimerManager.Provider == null ? null : WorldTimerManager.Provider.Get(timerId);
		}

		/// <summary>A new running timer of the given seconds, kept as the state's "timer".</summary>
		protected void StartTimer(long seconds)
		{
			ITimer timer = WorldTimerManager.Provider.Create(seconds * 1000L, null);
			timer.Start(true);
			Data.Set(State, "timer", timer.Id);
		}

		protected void DestroyTimer()
		{
			WorldTimerManager.Provider.Destroy(Data.Opt<string>(State, "timer"));
			Data.Del(State, "timer");
		}

		protected virtual void Start()
		{
			transform.localPosition = new Vector3(Data.Opt(State, "x", 0f), 0f, Data.Opt(State, "z", 0f));
			transform.localRotation = Quaternion.Euler(0f, 90f * (int)Data.Opt(State, "orientation", Utils.PlaceableUtils.DEFAULT_ORIENTATION), 0f);
			if (Model.BuildingState == BaseBuildingModel.BuildingStates.Constructing && !Data.Opt(State, "ready", false) && GetTimer() == null)
			{
				StartTimer(Def.BuildTimeRequirement);
			}
			else if (Data.Opt(State, "ready", false))
			{
				WorldUI.Instance.ShowBuildingActionAlert(gameObject, ALERT_OFFSET);
			}
		}

		protected virtual void Update()
		{
			ITimer timer = Model.BuildingState == BaseBuildingModel.BuildingStates.Constructing ? GetTimer() : null;
			if (timer != null)
			{
				timer.Update();
				if (timer.IsComplete)
				{
					CompleteConstruction();
				}
			}
		}

		private Action ShowMenuForState()
		{
			if (Model.BuildingState == BaseBuildingModel.BuildingStates.Constructing)
			{
				if (Data.Opt(State, "ready", false))
				{
					Unwrap();
					return null;
				}
				WorldUI.Instance.ShowInstantCompleteTimerWidget(Def.BuildTimeRequirement, GetTimer(), Utils.LocalizationUtils.Get(Def.DisplayNameId),
					ItemManager.GetIconAssetKey(Currency.PREMIUM), AnalyticsConsts.Categories.BUILDING_SHOP, CompleteConstruction);
				return WorldUI.Instance.HideInstantCompleteTimerWidget;
			}
			if (Data.Opt(State, "muck", false))
			{
				WorldUI.Instance.ShowBuildingSwipeMenu(this, transform, OnMuckCleared);
				return WorldUI.Instance.HideBuildingSwipeMenu;
			}
			return ShowMenu();
		}

		/// <summary>
		/// The construction timer is done (or was paid off): the building waits, with an alert, to be unwrapped.
		/// </summary>
		private void CompleteConstruction()
		{
			DestroyTimer();
			Data.Set(State, "ready", true);
			if (SelectedBuilding == this)
			{
				Select(null);
			}
			WorldUI.Instance.ShowBuildingActionAlert(gameObject, ALERT_OFFSET);
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_READY_TO_UNWRAP, this);
		}

		private void Unwrap()
		{
			Model.BuildingState = BaseBuildingModel.BuildingStates.Idling;
			Data.Del(State, "state");
			Data.Del(State, "ready");
			WorldUI.Instance.DestroyBuildingActionAlert(gameObject);
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_CONSTRUCTED, this);
			AchievementEvaluationManager.EvaluateCatsUnlocked();
		}

		private void OnMuckCleared()
		{
			Data.Del(State, "muck");
			GlobalEventDispatcher.DispatchEvent(EventTypes.BUILDING_MUCK_CLEARED_EVENT, this);
			Select(null);
		}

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
