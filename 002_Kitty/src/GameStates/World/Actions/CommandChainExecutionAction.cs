/*
 * Runs a quest's scripted command chain as a world state, restricting which colliders respond to
 * taps while it runs. OnEnter validates the state data, builds the chain, and preloads any assets
 * its commands name. It then waits for every loading character before starting the chain. While
 * the chain runs, the whitelist and blacklist methods switch colliders off and record each change
 * in changedColliders, and ReturnCollidersToPreviousState undoes them. When the chain finishes,
 * the state completes at once if it is on top of the stack, or otherwise on its next Resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AssetManager;
using Kitty;
using Kitty.Characters;
using Kitty.Command;
using Kitty.Managers;
using Kitty.UIElements;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	public class CommandChainExecutionAction : BaseAction
	{
		public CommandChainExecutionAction() : base()
		{
			// Layer names become layer indices once per instance, so the per-collider checks
			// compare integers.
			ignoredColliderLayers = IGNORED_COLLIDER_LAYERS.Select(LayerMask.NameToLayer).ToArray();
		}

		public const string CHAIN_DATA_KEY            = "chaindatakey";
		public const string QUEST_ID_KEY              = "questid";
		public const string QUEST_PHASE_KEY           = "phase";

		private static readonly string[] IGNORED_COLLIDER_LAYERS = { "ShadowReceiver" };
		private             int[]        ignoredColliderLayers;

		private CommandChain commandChain;

		private bool            completeOnResume;
		/// <summary>
		/// Each record holds the collider's enabled value before the change, then the value this
		/// class forced on it. Restore uses the pair to tell whether the change still stands.
		/// </summary>
		private Dictionary<Collider, bool[]> changedColliders = new Dictionary<Collider, bool[]>();

		private string questId;
		private string questPhase;

		private bool showLoadingPanel;

		/// <summary>
		/// Holds the number of characters still loading. The chain starts only when this falls back
		/// to zero.
		/// </summary>
		private int characterLoadWaitCount;

		private static readonly HashSet<string> defaultWhitelistedObjectIds = new HashSet<string>
		{
			"6aeb9823-fcb9-4c13-b16a-ff404a48a925"
		};
		private static gs.log.Logger logger = gs.LoggerFactory.GetLogger<CommandChainExecutionAction>();

		//====================================
		// State Lifecycle
		//====================================
		public override void OnEnter()
		{
			base.OnEnter();

			// Any missing or mistyped key ends the state immediately, so the chain is never built
			// from bad data.
			try
			{
				AssertStateData(new List<StateDataValidator>
				{
					new StateDataValidator(CommandChainExecutionAction.CHAIN_DATA_KEY, typeof(List<object>)),
					new StateDataValidator(CommandChainExecutionAction.QUEST_ID_KEY, typeof(string)),
					new StateDataValidator(CommandChainExecutionAction.QUEST_PHASE_KEY, typeof(string))
				});
			}
			catch (UnityEngine.UnityException e)
			{
				logger.Error(e.Message);
				Complete();
				return;
			}

			var commandChainData = stateData.Get<List<object>>(CHAIN_DATA_KEY);
			this.questId = stateData.Get<string>(QUEST_ID_KEY);
			this.questPhase = stateData.Get<string>(QUEST_PHASE_KEY);

			this.commandChain = new CommandChain(this, this.questId, this.questPhase, commandChainData, OnCommandChainComplete);

			List<string> assetsToPreload = new List<string>();
			// Each command appends the asset ids it needs, so one batch load covers the whole
			// chain before any command runs.
			foreach (var cmd in commandChain.Commands)
			{
				cmd.AddPreloadAssetIds(assetsToPreload);
			}

			if (assetsToPreload.Count > 0)
			{
				// The loading panel is shown only when something must be fetched. Assets already
				// on the device still go through the async load but show no panel.
				if (!AssetManager.Instance.AreAssetsOnDevice(assetsToPreload))
				{
					WorldViewerUI.Instance.ShowLoadingPanel();
					showLoadingPanel = true;
				}

				AssetManager.Instance.LoadAssetsAsync(assetsToPreload, OnLoadAssetsSuccess, OnLoadAssetsFailure, false);
			}
			else
			{
				WaitForCharacterLoad();
			}
		}

		private void OnLoadAssetsSuccess(AssetLoadProxy proxy)
		{
			if (showLoadingPanel)
				WorldViewerUI.Instance.HideLoadingPanel();

			WaitForCharacterLoad();
		}

		private void WaitForCharacterLoad()
		{            
			// Subscribes to every character that is still loading and counts them.
			// OnCharacterLoaded unsubscribes and counts down, so each character releases the chain
			// exactly once.
			foreach (var character in CharacterManager.AllCharacters)
			{
				if (character.IsLoading)
				{
					character.LoadedCallback += OnCharacterLoaded;
					++characterLoadWaitCount;
				}
			}

			// if there aren't any loading characters start the funtimes! Could be mixed with assets loading
			if (characterLoadWaitCount == 0)
			{
				commandChain.Start();
			}
		}

		private void OnCharacterLoaded(string characterId)
		{
			--characterLoadWaitCount;
			// The handler is removed from the character that reported, so a later reload of that
			// character cannot decrement the count again.
			CharacterManager.GetCharacter(characterId).LoadedCallback -= OnCharacterLoaded;
			if (characterLoadWaitCount == 0)
			{
				commandChain.Start();
			}
		}

		private void OnLoadAssetsFailure(AssetLoadError error)
		{
			// A failed preload still starts the chain, once the characters are loaded.
			if (showLoadingPanel)
				WorldViewerUI.Instance.HideLoadingPanel();

			WaitForCharacterLoad();
		}

		/// <summary>
		/// Static, so a caller can inspect chain data before pushing this state. For example, a
		/// chain whose first entry has command SKIP_INTRO returns true, while null or empty chain
		/// data returns false.
		/// </summary>
		public static bool ShouldSkipIntro(PropertyContainer data)
		{
			List<object> commandChainData = data.Get<List<object>>(CommandChainExecutionAction.CHAIN_DATA_KEY);
			if (commandChainData == null || commandChainData.Count == 0)
				return false;

			string firstCommand = gs.data.Data.Opt<string>(commandChainData[0], "command", null);
			return firstCommand == "SKIP_INTRO";
		}

		public override void Resume()
		{
			// This is set by OnCommandChainComplete when the chain ended while another state sat
			// above this one.
			if (completeOnResume)
				Complete();
		}

		public override void Complete()
		{
			// The quest manager is told before colliders are restored, and base.Complete runs
			// last.
			KittyQuestManager.OnCommandChainComplete(commandChain);
			ReturnCollidersToPreviousState();

			base.Complete();
		}

		public override bool HandleBackButton()
		{
			//Don't consume, cancel chain in another state pops this one off.
			return true;
		}

		//====================================
		// Helper methods
		//====================================

        protected override void HandleChangeAction(BaseAction action, PropertyContainer properties)
        {
			// The new action is pushed on top instead of replacing this state, so the chain's
			// state stays on the stack underneath it.
			stateMachine.PushState(action, properties);
        }

        public void DisableAllColliders()
        {
			// A null list leaves only the default ids in the whitelist, so nearly every collider
			// is turned off.
			WhitelistCollidersByObjectId(null);
		}

		public void BlacklistCollidersByObjectId(List<string> blacklist)
		{
			// Earlier restrictions are undone first, so the recorded previous state is the real
			// one and not one this class set.
			ReturnCollidersToPreviousState();

			// A blacklist does not get the default ids added.
			var blacklistedObjectIds = MapIds(blacklist, false);

			var uiColliders = KittyGameStateController.Instance.UIRootTransform.GetComponentsInChildren<Collider>();
			BlacklistCollidersByObjectId(uiColliders, blacklistedObjectIds);

			var worldColliders = Kitty.Managers.WorldManager.CurrentWorld.transform.GetComponentsInChildren<Collider>();
			BlacklistCollidersByObjectId(worldColliders, blacklistedObjectIds);
		}

		public void WhitelistCollidersByObjectId(List<string> whitelist)
		{
			// Colliders are scanned under the UI root and the current world. Whitelisted ones are
			// switched on, and all others are switched off and recorded.
			ReturnCollidersToPreviousState();

			var whitelistedObjectIds = MapIds(whitelist);


			//UI colliders
			{
				var colliders = KittyGameStateController.Instance.UIRootTransform.GetComponentsInChildren<Collider>();
				WhitelistCollidersByObjectId(colliders, whitelistedObjectIds);
			}

			//World colliders
			{
				var colliders = Kitty.Managers.WorldManager.CurrentWorld.transform.GetComponentsInChildren<Collider>();
				WhitelistCollidersByObjectId(colliders, whitelistedObjectIds);
			}
		}

		public void WhitelistQuestLogEntry(string questId)
		{
			// DisableAllColliders also restores first, so either call leaves the same starting
			// point.
			ReturnCollidersToPreviousState();

			// Disable all colliders!
			DisableAllColliders();

			WorldUI.Instance.QuestLogView.WhitelistEntry(questId);
		}

		private void WhitelistCollidersByObjectId(Collider[] colliders, HashSet<string> whitelistedObjectIds)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				var collider = colliders[i];
				// Colliders on ignored layers are neither changed nor recorded.
				if (ignoredColliderLayers.Contains(collider.gameObject.layer))
				{
					continue;
				}

				var objectId = collider.GetComponent<ObjectId>();

				// A collider with no ObjectId component counts as not whitelisted and is switched
				// off.
				if (objectId == null || !whitelistedObjectIds.Contains(objectId.Id))
				{
					changedColliders.Add(collider, new bool[]{ collider.enabled, false });
					collider.enabled = false;
				}
				else
				{
					// This enable is not written to changedColliders, so a restore leaves these
					// colliders enabled.
					collider.enabled = true;
				}
			}
		}

		private void BlacklistCollidersByObjectId(Collider[] colliders, HashSet<string> blacklistedObjectIds)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				var collider = colliders[i];
				if (ignoredColliderLayers.Contains(collider.gameObject.layer))
				{
					continue;
				}

				var objectId = collider.GetComponent<ObjectId>();

				// Only colliders whose ObjectId is listed are disabled. Colliders without an id
				// are left alone.
				if (objectId != null && blacklistedObjectIds.Contains(objectId.Id))
				{
					changedColliders.Add(collider, new bool[]{ collider.enabled, false });
					collider.enabled = false;
				}
			}
		}

		public void WhitelistCollidersByBuildingId(string[] whitelist)
		{
			ReturnCollidersToPreviousState();

			// Disable all colliders!
			DisableAllColliders();

			for (int i = 0; i < whitelist.Length; ++i) 
			{
				Kitty.GameStates.World.Buildings.BaseBuilding building = Kitty.Managers.BuildingManager.GetBuilding(whitelist[i]);
				if(building == null)
				{
					continue;
				}

				// Each listed building switches its own colliders back on after the global
				// disable. Ids with no matching building are skipped.
				building.EnableColliders();
			}

			// This flag is cleared again by ReturnCollidersToPreviousState.
			this.handlesBuildingSelection = true;
		}

		public void WhitelistCollidersByShopItemId(string[] whitelist)
		{
			// DisableAllColliders has recorded the shop item colliders as forced off; their records
			// are turned to forced on below.
			DisableAllColliders();

			PlaceableShop shop = WorldUI.Instance.PlaceableShop;
			// With no shop, everything stays disabled.
			if (shop == null)
			{
				return;
			}

			for (int i = 0; i < whitelist.Length; ++i) 
			{
				PlaceableShopItem item = shop.GetShopItemById(whitelist[i]);
				if (item == null)
				{
					continue;
				}

				Collider collider = item.GetComponent<Collider>();
				if (collider == null)
				{
					continue;
				}

				// The second flag marks the collider as forced on, so restore compares against
				// true. For example, a shop collider first enabled records {true,false}; it
				// becomes {true,true} here, and restore sets it back to true.
				if (!changedColliders.ContainsKey(collider))
				{
					changedColliders.Add(collider, new bool[] { collider.enabled , true });
				}
				else
				{
					changedColliders[collider][1] = true;
				}

				collider.enabled = true;
			}
		}

		private HashSet<string> MapIds(List<string> ids, bool isWhitelist = true)
		{
			// The id set is returned under this name even when it serves as a blacklist.
			HashSet<string> whitelistedObjectIds = new HashSet<string>();

			//Create the default whitelist
			if (isWhitelist)
			{
				whitelistedObjectIds.UnionWith(defaultWhitelistedObjectIds);
			}

			//Add the whitelist from the UI if exists
			if (ids != null)
			{
				for (int i = 0; i < ids.Count; ++i)
				{
					// remove white spaces from guid
					var trimmedGuid = System.Text.RegularExpressions.Regex.Replace(ids[i], @"\s+", string.Empty);
					if (!whitelistedObjectIds.Contains(trimmedGuid))
					{
						whitelistedObjectIds.Add(trimmedGuid);
					}
				}
			}

			return whitelistedObjectIds;
		}

		public void ReturnCollidersToPreviousState()
		{
			foreach (var collider in changedColliders.Keys)
			{
				// Unity colliders destroyed since they were recorded compare equal to null and are
				// skipped.
				if (collider != null)
				{
					bool previouslyEnabled = changedColliders[collider][0];
					bool valueWeChanged = changedColliders[collider][1];
					// A collider is reverted only if it still holds the value this class set. For
					// example, with a record of {true,false}, a collider still disabled is
					// re-enabled, but one that other code has since enabled is left as it is.
					if (collider.enabled == valueWeChanged)
					{
						collider.enabled = previouslyEnabled;
					}
				}
			}
			// Clearing the records means a second call does nothing.
			changedColliders.Clear();
			this.handlesBuildingSelection = false;
		}

		//====================================
		// Callbacks
		//====================================
		private void OnCommandChainComplete(CommandChain commandChain)
		{
			// When another state is on top, completing would act on the wrong state, so completion
			// waits for Resume.
			if (stateMachine.CurrentState == this)
			{
				Complete();
			}
			else
			{
				completeOnResume = true;
			}
		}

        //====================================
        // PROPERTIES
        //====================================
        public string QuestId
        {
            get { return questId; }
        }

        public string QuestPhase
        {
            get { return questPhase; }
        }        
	}
}
