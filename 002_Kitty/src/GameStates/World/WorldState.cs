/*
 * Runs the player's own world as a game state. It wires up managers, analytics and music across
 * the load, enter and exit callbacks, and tears them down on exit. It then turns controller and UI
 * events into moves on an ActionStateMachine, which it drives each frame. OnInit must run before
 * Update, OnExit or any event handler, because they all use the machine it creates. Actions queued
 * by other code stay in a linked list. The first entry of that list decides whether the intro
 * plays once the enter transition finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using gs;
using gs.data;
using gs.json;
using gs.loaders;
using gs.util;
using gs.common;
using gs.commodity;
using gs.unity_extensions;
using Fabric;
using Kitty.Managers;
using Kitty.Placeables;
using Kitty.GameStates.World.ActionButtonHandlers;
using Kitty.DataModel;
using Kitty.GameStates.World.Actions;
using Kitty.UI.Popup;
using Kitty.GameStates.WorldEditor;
using Kitty.Social;
using Kitty.Ftue;
using Kitty.Characters;
using Kitty.Utils;
using Kitty.Placeables.Behaviors;
using Kitty.Analytics;
using Kitty.Placeables.Buildings;
using Kitty.GameStates.World.Lockboxes;
using Kitty.Placeables.Buildings.Quests;
using Kitty.Clan;
using Kitty.Clan.Messages.Invites;
using DC = Core.DelayedCallController;
using GD = Core.GlobalEventDispatcher;

#region GameState namespace
namespace Kitty.GameStates.World
{
	public class WorldState : WorldViewerState<WorldUI>
	{
		#region events
		#region sent events
		/// <summary>
		/// Event names this state sends or receives; OnStateMachineEvent matches several of them
		/// and forwards them unchanged to the action state machine.
		/// </summary>
		public const string EXIT_WORLD_EVENT =            "exit_world_event";
		public const string ADD_PLACEABLE_EVENT =         "add_placeable_event";
		public const string ADD_CAT_EVENT =               "add_cat_event";
		public const string ADD_KITTEN_EVENT =            "add_kitten_event";
		public const string TOGGLE_PROFILER_EVENT =       "toggle_profiler_event";
		public const string ROTATE_PLACEABLE_EVENT =      "rotate_placeable_event";
		public const string STORE_PLACEABLE_EVENT =       "store_placeable_event";
		public const string CANCEL_PLACEABLE_EDIT_EVENT = "cancel_placeable_edit_event";
		public const string CONFIRM_PLACEABLE_EDIT_EVENT ="confirm_placeable_edit_event";
		public const string BEGIN_TERRAIN_EDIT_EVENT =    "begin_terrain_edit_event";
		public const string END_TERRAIN_EDIT_EVENT =      "end_terrain_edit_event";
		public const string MANAGE_FEEDING_EVENT =        "manage_feeding_event";
		public const string USE_DEBUG_CAMERA_EVENT =      "use_debug_camera_event";
		#endregion
		#endregion

		/// <summary>
		/// Seconds after OnEnter before PreloadRequiredAssetBundles runs; OnExit cancels the
		/// pending call if the state is left sooner.
		/// </summary>
		public const int PRELOAD_BUNDLES_DELAY_SECONDS = 5;

		// add class variables...
		ActionStateMachine actionStateMachine = null;
		/// <summary>
		/// Created in InitializeWorld once the world exists; both OnExit and UnloadWorld dispose it
		/// and set it to null, so whichever runs second skips it.
		/// </summary>
		LocalPlayerLockboxSpawner lockboxSpawner = null;

		public ActionStateMachine ActionStateMachine { get { return this.actionStateMachine; } }
		public LinkedList<QueuedAction> QueuedActions { get { return this.queuedActions; } }

        /// <summary>
        /// Pairs an action with the optional properties it should start with; the
        /// transition-finished handler inspects only the first entry of the queue.
        /// </summary>
        public class QueuedAction
        {
            public BaseAction Action;
            public PropertyContainer PropertyContainer;

            public QueuedAction(BaseAction action, PropertyContainer propertyContainer = null)
            {
                this.Action = action;
                this.PropertyContainer = propertyContainer;
            }
        }

        LinkedList<QueuedAction> queuedActions = new LinkedList<QueuedAction>();

		public WorldState()
		{
		}

        /// <summary>
        /// Reads the "world" sub-dictionary of the shared game state data rather than holding its
        /// own copy.
        /// </summary>
        public override IDictionary<string, object> State
        {
            get { return Data.Get<IDictionary<string, object>>(KittyDataManager.State, "world"); }
        }

		public override void OnInit()
		{
			AnalyticsManager.TrackEvent(new FlowItemLoadStartTracking("worldoninit"));
			base.OnInit();

			// Every later callback (Update, OnExit, event handling) dereferences this machine
			// without a null check, so it must exist before them.
			this.actionStateMachine = new ActionStateMachine(this);

			AnalyticsManager.TrackEvent(new FlowItemLoadEndTracking("worldoninit"));
		}

		public override void OnLoad()
		{
			// The "world" span ends at the end of OnEnter, and "worldassets" ends in OnLoaded, so
			// each start here has a matching end in a later callback.
			AnalyticsManager.TrackEvent(new FlowItemLoadStartTracking("world"));
			AnalyticsManager.TrackEvent(new FlowItemLoadStartTracking("worldassets"));
            // The local-state timer provider stays in place until OnExit clears it.
            WorldTimerManager.Provider = WorldTimerManager.LocalStateProvider;
			base.OnLoad();
		}

		protected override void OnLoaded()
		{
			AnalyticsManager.TrackEvent(new FlowItemLoadEndTracking("worldassets"));
			SocialNotificationCenter.Instance.Init();

			base.OnLoaded();
		}

		public override void OnEnter()
		{
			AnalyticsManager.TrackEvent(new FlowItemLoadStartTracking("worldquest"));

			ToasterManager.Instance.Init();
			AchievementsManager.Begin();
			KittyQuestManager.Begin();
			// Quests and achievements start before base.OnEnter, and OnExit ends both.
			KittyQuestManager.AddReplays();

			AnalyticsManager.TrackEvent(new FlowItemLoadEndTracking("worldquest"));


			base.OnEnter();
			
			KittyGameStateController.Instance.ToggleDebugMenu(true);
            TooltipManager.Init();
			CustomerRelationshipManager.Init();
            AudioManager.PlayMusic("mus_gameloop", AudioManager.MusicTransition.CROSSFADE);

			AnalyticsManager.TrackEvent(new FlowItemLoadEndTracking("world"));

			AnalyticsManager.TrackEvent("APP_INIT_END");
			AnalyticsManager.Flush();

            // Session data is only tracked for sessions that are not a fresh install, and only
            // after a one-second delay.
            if (!PlayerModel.Instance.IsInstall)
			{
				DC.DelayCall(1.0f, SessionDataTracking.TrackSessionData);
            }

            // A static flag, so it stays true after the state is left.
            IdleAction.HasEnteredTheWorld = true;

			Kitty.Utils.Environment.Instance.ResetFailedLoadCount();

			//preload fairly far into the future so this happens during downtime in the gameplay
			DC.DelayCall(PRELOAD_BUNDLES_DELAY_SECONDS, PreloadRequiredAssetBundles);
		}

		public override void OnExit()
		{
			DC.CancelCall(PreloadRequiredAssetBundles);

			// The machine is disposed but not recreated here, so re-entering relies on OnInit
			// running again.
			this.actionStateMachine.Dispose();
			KittyGameStateController.Instance.ToggleDebugMenu(false);
			KittyQuestManager.End();
			AchievementsManager.End();
			
			AudioManager.StopMusic();

            TooltipManager.Dispose();
			NarrativeSpeechBubbleManager.Dispose();
			ToasterManager.Instance.Dispose();
			CustomerRelationshipManager.Dispose();

			if (lockboxSpawner != null)
			{
				lockboxSpawner.Dispose();
				lockboxSpawner = null;
			}

            WorldTimerManager.Provider = null;

			base.OnExit();
		}
		
		/// <summary>
		/// Only the action state machine is advanced; the base Update is not called.
		/// </summary>
		public override void Update(float elapsed)
		{
			this.actionStateMachine.Update(elapsed);
		}

		public override void OnStateMachineEvent(string e, PropertyContainer data)
		{
			// The base class sees every event first; any event not matched below is otherwise
			// ignored.
			base.OnStateMachineEvent(e, data);

			switch (e)
			{
				#region TransitionController.Listener methods
				case "EnterWorldStateTransition.TRANSITION_FINISHED_EVENT":
                    // Looks only at the head of the queue without removing it. If the head is a
                    // command chain that asks to skip the intro, the camera is pre-positioned and
                    // the machine goes straight to idle. In every other case, including an empty
                    // queue, IntroAction runs.
                    if (this.queuedActions.First != null && this.queuedActions.First.Value.Action is CommandChainExecutionAction)
                    {
                        bool skipIntro = CommandChainExecutionAction.ShouldSkipIntro(this.queuedActions.First.Value.PropertyContainer);
                        if (skipIntro)
                        {
                            Command.SkipIntroCommand.TryPrePositionCamera(this.queuedActions.First.Value.PropertyContainer);
                            this.actionStateMachine.ChangeState(new IdleAction());
                        }
                        else
                        {
                            this.actionStateMachine.ChangeState(new IntroAction());
                        }
                    }
                    else
                    {
                        this.actionStateMachine.ChangeState(new IntroAction());
                    }
					break;

				case EXIT_WORLD_EVENT:
					this.controller.ChangeState("Landing");
					break;

				case ADD_PLACEABLE_EVENT:
					// Pushing keeps the current action underneath so it can resume when the
					// placement action ends; the event data is handed to the new action.
					this.actionStateMachine.PushState(new AddPlaceableAction(), data);
					break;

                case ROTATE_PLACEABLE_EVENT:
                    // Rotate, store, cancel and confirm do not change state here; the current
                    // action decides what to do with them.
                    this.actionStateMachine.DispatchEvent(ROTATE_PLACEABLE_EVENT);
                    break;

				case STORE_PLACEABLE_EVENT:
					this.actionStateMachine.DispatchEvent(STORE_PLACEABLE_EVENT);
					break;

				case CANCEL_PLACEABLE_EDIT_EVENT:
					this.actionStateMachine.DispatchEvent(CANCEL_PLACEABLE_EDIT_EVENT);
					break;

				case CONFIRM_PLACEABLE_EDIT_EVENT:
					this.actionStateMachine.DispatchEvent(CONFIRM_PLACEABLE_EDIT_EVENT);
					break;

				case BEGIN_TERRAIN_EDIT_EVENT:
					this.actionStateMachine.PushState(new EditTerrainAction(), null);
					break;

				case END_TERRAIN_EDIT_EVENT:
					this.actionStateMachine.DispatchEvent(END_TERRAIN_EDIT_EVENT);
					break;

				case USE_DEBUG_CAMERA_EVENT:
					this.actionStateMachine.PushState(new DebugCameraAction(), null);
					break;
				#endregion

				#region UI Events
				case "OnShowFireAndForgetPopup":
					// Queued rather than started, so the popup action waits behind any earlier
					// queued actions.
					this.QueueAction(new ShowFireAndForgetPopupAction(), data);
					break;

				case "OnVisitWorld":
					// When visiting is disabled the event does nothing. Otherwise the incoming
					// data is changed in place: it gets the current world name and two booleans in
					// extraData. For example, the keys are "social-help-unlocked-untimed-order"
					// and "social-help-unlocked-timed-order", each holding whether
					// SocialHelpManager.CanHelp allows that order type.
					if(SocialGate.VisitingFeatureEnabled)
					{
						GD.DispatchEvent("ON_VISIT");
						data.Add("returnWorldName", WorldName);

						string untimedKey = string.Format("social-help-unlocked-{0}", "untimed-order");
						string timedKey = string.Format("social-help-unlocked-{0}", "timed-order");
						IDictionary<string, object> extraData = Data.Opt<IDictionary<string, object>>(data, "extraData", null);
						// Without an existing extraData a new dictionary is built and stored; with
						// one, the two keys are added to the caller's dictionary.
						if(extraData == null)
						{
							extraData = new Dictionary<string, object>()
							{
								{ untimedKey, SocialHelpManager.CanHelp("untimed-order") },
								{ timedKey,   SocialHelpManager.CanHelp("timed-order") }
							};
							Data.Set(data, "extraData", extraData);
						}
						else
						{
							extraData.Add(untimedKey, SocialHelpManager.CanHelp("untimed-order"));
							extraData.Add(timedKey,   SocialHelpManager.CanHelp("timed-order"));
						}
						this.controller.ChangeState("Visit", data);
					}
					break;

				case "OnShowModalUI":
					// Show and hide must come in pairs: the hide event pops whatever action is on
					// top, whether or not it is the modal one.
					this.actionStateMachine.PushState(new ModalUiAction(), null);
					break;

				case "OnHideModalUI":
					this.actionStateMachine.PopState();
					break;

				case "OnGiveFocus":
					this.actionStateMachine.PushState(new FocusAction(data.Get<Kitty.GameStates.WorldViewer.IFocusHandler>("focusHandler")), null);
					break;

				case "OnManageFeeding":
					// The feeding action always gets the feeding building. A non-empty
					// centerOnBuildingId, such as "b7", is passed on with focusCameraOnBuilding
					// false. A missing or empty one leaves it out and sets focusCameraOnBuilding
					// true.
					PropertyContainer feedingData = new PropertyContainer();
					feedingData.Add("building", BuildingManager.FeedingBuilding);

					string centerOnBuildingId = Data.Opt<string>(data, "centerOnBuildingId");
					if(!string.IsNullOrEmpty(centerOnBuildingId))
					{
						feedingData.Add("centerOnBuildingId", data.Get<string>("centerOnBuildingId"));
					}
					feedingData.Add("focusCameraOnBuilding", string.IsNullOrEmpty(centerOnBuildingId));

					this.actionStateMachine.HandleChangeAction(new ManageFeedingBuildingAction(), feedingData);
					break;
				#endregion
			}
		}


		public override List<string> AssetKeysToLoad
		{
			get
			{
				// Starts from the base class list and appends this state's own assets.
				List<string> assetIdsToLoad = base.AssetKeysToLoad;

				// add state specific assets to list below...
				assetIdsToLoad.Add("FTUEHandWidget");
				assetIdsToLoad.Add("FTUEVideoPopup");
                assetIdsToLoad.Add("CellMarker");
                assetIdsToLoad.Add("UIBouncingArrow");
                assetIdsToLoad.Add("NarrativeSpeechBubble");
				assetIdsToLoad.Add("FireworksParticleSystem");
				assetIdsToLoad.Add("HeartBurstParticleSystem");
                assetIdsToLoad.Add("CharacterPoofParticleSystem");
				assetIdsToLoad.Add("productionbuildingmenu");
				assetIdsToLoad.Add("animalproductionbuildingmenu");
				assetIdsToLoad.Add("debrisbuildingmenu");
				assetIdsToLoad.Add("FarmBuildingUI");
				assetIdsToLoad.Add("TimedOrdersWorldUI");
				assetIdsToLoad.Add("FishingShopUI");
                assetIdsToLoad.Add("HarvestableTreeBuildingUI");
				assetIdsToLoad.Add("BuildingSwipeMenu");
                // Adds every tooltip asset id from the tooltip map, not a fixed subset.
                assetIdsToLoad.AddRange(TooltipManager.TooltipTypeToAssetIdMap.Values);
                assetIdsToLoad.Add("QuestToaster");
				assetIdsToLoad.Add("AchievementToaster");
				assetIdsToLoad.Add("SocialHelpCompleteToaster");
				//Clan Assets
				assetIdsToLoad.AddRange(ClanContentVH.AssetIds);
				assetIdsToLoad.Add("ClanChatUI");
				assetIdsToLoad.Add("InstantCompleteTimerWidget");
				assetIdsToLoad.Add("a0264a09d888449a7b4468458d56f67c");
				assetIdsToLoad.Add("e2413ace7eddfa1428c9d6f24202eec9");
				assetIdsToLoad.Add("fb13bb1e9c3f24788af0e2ef2c8793a9");
				assetIdsToLoad.Add("RegionUnlockUI");
				assetIdsToLoad.Add("GlobalLoadingUI");
				assetIdsToLoad.Add(QuestLogView.ASSET_ID);
                assetIdsToLoad.Add(QuestDetailsView.ASSET_ID);
				assetIdsToLoad.Add("PlaceableShop");
				assetIdsToLoad.Add("editplaceablemenu");
				assetIdsToLoad.Add("FarmPlotStatusTooltip");
				assetIdsToLoad.Add(NewOrderSystemLoadingPanel.ASSET_ID);
				assetIdsToLoad.Add("BarkTechToolTip");

				// Falls back to an empty object when the saved state has no "world.characters", so
				// the character preload receives an empty set rather than null.
				IDictionary<string, object> charactersJson = Data.GetOSD<IDictionary<string, object>>(KittyDataManager.State, "world.characters", Data.Obj());
				assetIdsToLoad.AddRange(CharacterManager.GetPreloadCharacterAssets(charactersJson));
                

				return assetIdsToLoad;
			}
		}

		/// <summary>
		/// Adds the action to the end of the queue. With enforceUniqueAction set, the queue is
		/// first searched for an entry whose action has exactly the same runtime type (subclasses
		/// count as different). When one is found, the new action is not appended.
		/// </summary>
		public void QueueAction(BaseAction action, PropertyContainer propertyContainer, bool enforceUniqueAction = false)
		{
            QueuedAction queuedAction = new QueuedAction(action, propertyContainer);
            QueuedAction foundUniqueAction = null;
            if (enforceUniqueAction)
            {
                foreach (QueuedAction qAction in this.queuedActions)
                {
                    if (queuedAction.Action.GetType() == qAction.Action.GetType())
                    {
                        foundUniqueAction = qAction;
                        break;
                    }
                }
            }

            if (foundUniqueAction != null)
            {
                foundUniqueAction = queuedAction;
            }
            else
            {
                this.queuedActions.AddLast(queuedAction);
            }
		}

		// handle back button, always reports it as handled
		public override bool HandleBackButton()
		{
			// if the action state machine did not handle the back button, show the quit confirm
			if (!this.actionStateMachine.HandleBackButton())
			{
				// The callback passed here calls Application.Quit; which button triggers it is up
				// to the popup system, and the popup is queued rather than shown at once.
				PopupManager.Queue.Push("generic", popup => Application.Quit(), null, new PropertyContainer(
					"numButtons", 2,
					"titleText", LocalizationUtils.Get("quit-confirm-title"),
					"bodyText",  LocalizationUtils.Get("quit-confirm-body"),
					"button1Text", LocalizationUtils.Get("cta-yes"),
					"button2Text", LocalizationUtils.Get("cta-no")
				));
			}
			// Returning true even after queuing the popup stops the back press from reaching any
			// other handler.
			return true;
		}

        protected override void InitializeWorld()
        {
			Core.Profiling.SessionProfiler.RecordSample(string.Empty);
            AnalyticsManager.TrackEvent(new FlowItemLoadStartTracking("initworld"));

			// The world model registered under this instance id supplies the state the patrol tool
			// works on, and is passed to it before the world is built.
			WorldModel worldModel = WorldManager.GetRegisteredWorld(this.worldInstanceId);

			StatePatrolToolManager.Instance.StateData = worldModel.State;

            StatePatrolToolManager.Instance.Run(StatePatrolToolCommandDef.RunLocations.BeforeWorldInit, new Dictionary<string,object>
            {
                {"world-model", worldModel}
            });

			// These views are loaded before base.InitializeWorld builds the world, and UnloadWorld
			// unloads them after base.UnloadWorld.
			NotificationManager.Instance.LoadView();
			PlaceableSpawnerManager.LoadView();
			SocialHelpManager.LoadView();

			base.InitializeWorld();

			// Has to follow base.InitializeWorld, since it needs this.World and its grids.
			lockboxSpawner = new LocalPlayerLockboxSpawner(LockboxManager.WorldLockboxModel, this.World, this.World.GetAllGrids());
			lockboxSpawner.Init();

			StatePatrolToolManager.Instance.Run(StatePatrolToolCommandDef.RunLocations.AfterWorldInit, null);

			PlayerModel.Instance.UpdateAttributes();

			bool skipIntro = false;

			// A present "waitForCutsceneEvent" flag that is true skips the IntroAction change
			// below, leaving IntroPrepAction on the machine. A missing key, or false, lets the
			// intro start.
			if (this.stateData.ContainsKey("waitForCutsceneEvent") && (bool)this.stateData["waitForCutsceneEvent"])
			{
				skipIntro = true;
			}

			this.actionStateMachine.PushState(new IntroPrepAction());
			if (!skipIntro)
			{
				this.actionStateMachine.ChangeState(new IntroAction());
			}

            AnalyticsManager.TrackEvent(new FlowItemLoadEndTracking("initworld"));
			Core.Profiling.SessionProfiler.RecordSample(string.Empty);
			// The profiler session is ended here, so world initialisation is the last sample it
			// records.
			Core.Profiling.SessionProfiler.End();
        }

		protected override void UnloadWorld()
		{
			// The spawner is disposed before the base unload and the placeable spawner and
			// notification views after, reversing the order used in InitializeWorld.
			SocialNotificationCenter.Instance.Dispose();

			if (lockboxSpawner != null)
			{
				lockboxSpawner.Dispose();
				lockboxSpawner = null;
			}

			base.UnloadWorld();

			PlaceableSpawnerManager.UnloadView();
			NotificationManager.Instance.UnloadView();
		}

		/// <summary>
		/// Scheduled by OnEnter and cancelled by OnExit through this same method reference, so both
		/// calls must use this method and not a lambda.
		/// </summary>
		private void PreloadRequiredAssetBundles()
		{
			AssetBundleUtils.PreloadRequiredAssetBundles();
		}
	}
	#endregion
}
