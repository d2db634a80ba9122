/*
 * Runs the fishing screen's 2D overlay for a FishingAction. Init points the action's fishing
 * camera at the game-view widget, builds one FishingToolElement per fishing-tool item definition
 * with the tools ordered by level requirement, and subscribes to global marker and tool events,
 * inventory changes and the back button. Tool selection events switch off all tool colliders, so
 * only one tool drags at a time; marker events create RevealedFishMarker overlays keyed by their
 * CatchableView, or play them out. Exit goes through FishingAction.Complete, and Dispose undoes
 * Init's subscriptions and destroys every tool and marker still listed.
 */
using Core;
using Core.AssetManager;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Tracking;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Kitty
{
    namespace GameStates.World.Fishing
    {
        public class FishingUI : MonoBehaviour, IEventHandler
        {
            public const string ASSET_ID = "FishingUI";
            /// <summary>
            /// Used both as the video id given to the modal and as the last part of the tracking
            /// path that records the video was played.
            /// </summary>
            public const string FTUE_VIDEO_ID = "Fishing";

            [SerializeField]
            private UIWidget gameView;
            [SerializeField]
            private UIPanel markerParent;
            [SerializeField]
            private UILayout toolLayout;
            [SerializeField]
            private FishingToolElement fishingToolTemplate;
            [SerializeField]
            private RevealedFishMarker fishMarkerTemplate;
            [SerializeField]
            private Transform tweenItemToTransform;

            /// <summary>
            /// Set in Init and cleared in Dispose; it supplies the camera for markers and takes the
            /// exit and feeding-menu requests.
            /// </summary>
            private GameStates.World.Actions.FishingAction fishingAction;
            private FishingToolElement[] fishingTools;
            /// <summary>
            /// Markers currently shown, at most one per CatchableView; markers playing their outro
            /// have already been taken out.
            /// </summary>
            private List<RevealedFishMarker> fishMarkers;
            /// <summary>
            /// Non-null only while the FTUE video modal exists.
            /// </summary>
            private GameStates.World.UI.FTUEVideoModal videoModal;

            public void Init(GameStates.World.Actions.FishingAction fishingAction)
            {
                // Make the _UI active...
                gameObject.SetActive(true);

                this.fishingAction = fishingAction;

                // Init the marker list
                fishMarkers = new List<RevealedFishMarker>();

                // Setup the camera to render our layout to the camera via `gameView`
                gameView.SetCameraViewportToWidgetBounds(fishingAction.FishingView3D.FishingCamera);

                // The custom sort makes Reposition order the tools by OnToolElementSort.
                toolLayout.sorting = UILayout.Sorting.Custom;
                toolLayout.onCustomSort = this.OnToolElementSort;

                // One element is made per definition returned, and each definition is cast to
                // FishingToolDef, so every FishingTool item definition must be of that type.
                ItemDef[] fishingToolDefs = ItemManager.GetItemDefs(ItemDef.ItemType.FishingTool).ToArray();
                fishingTools = new FishingToolElement[fishingToolDefs.Length];

                for (int i = 0; i < fishingToolDefs.Length; ++i)
                {
                    FishingToolElement fishingTool = Instantiate(fishingToolTemplate);
                    fishingTool.Init((Kitty.DataModel.Fishing.FishingToolDef)fishingToolDefs[i]);
                    fishingTool.transform.SetParent(toolLayout.transform, false);
                    fishingTool.gameObject.SetActive(true);
                    // Resets local position and rotation after parenting; toolLayout.Reposition
                    // below lays the elements out.
                    fishingTool.transform.localPosition = Vector3.zero;
                    fishingTool.transform.rotation = Quaternion.identity;

                    fishingTools[i] = fishingTool;
                }

                // Disable our template objects
                fishingToolTemplate.gameObject.SetActive(false);
                // The templates stay in the scene as sources to clone from, but are hidden.
                fishMarkerTemplate.gameObject.SetActive(false);

                // Runs after every element is parented, so the custom sort sees all of them.
                toolLayout.Reposition();

                // Subscriptions
                GlobalEventDispatcher.Subscribe("FISH_TOOL_SELECTED_EVENT", this, true);
                GlobalEventDispatcher.Subscribe("FISH_TOOL_DESELECTED_EVENT", this, true);
                GlobalEventDispatcher.Subscribe("FISH_CREATE_MARKER", this, true);
                GlobalEventDispatcher.Subscribe("FISH_DESTROY_MARKER", this, true);

                // Any change to fishing-tool inventory refreshes every element's count.
                InventoryManager.OnInventoryModified += OnInventoryModified;

                InputManager.Instance.BackButtonPressed += OnBackButtonPressed;

                // Called last, so the video appears over a fully built UI.
                TryShowFTUEVideo();
            }

            void UpdateView()
            {
                foreach (var ft in fishingTools)
                {
                    ft.UpdateView();
                }
            }

            public void Dispose()
            {
                // Removal mirrors Init; unsubscribing first stops events from reaching tools that
                // are about to be destroyed.
                InputManager.Instance.BackButtonPressed -= OnBackButtonPressed;
                InventoryManager.OnInventoryModified -= OnInventoryModified;
                GlobalEventDispatcher.Unsubscribe("FISH_DESTROY_MARKER", this);
                GlobalEventDispatcher.Unsubscribe("FISH_CREATE_MARKER", this);
                GlobalEventDispatcher.Unsubscribe("FISH_TOOL_DESELECTED_EVENT", this);
                GlobalEventDispatcher.Unsubscribe("FISH_TOOL_SELECTED_EVENT", this);

                // Cleanup and destroy all tools and markers
                if (fishingTools != null)
                {
                    // The null checks let Dispose run even when Init never built the lists.
                    foreach (var tool in fishingTools)
                    {
                        tool.Dispose();
                        UnityEngine.Object.Destroy(tool.gameObject);
                    }
                    fishingTools = null;
                }

                if (fishMarkers != null)
                {
                    // Covers only markers still in the list; markers mid-outro finish their own
                    // cleanup in DestroyFishMarker's callback.
                    foreach (var marker in fishMarkers)
                    {
                        marker.Dispose();
                        UnityEngine.Object.Destroy(marker.gameObject);
                    }

                    fishMarkers.Clear();
                    fishMarkers = null;
                }

                fishingAction = null;

                // Make the _UI inactive...
                gameObject.SetActive(false);
            }

            private void TryShowFTUEVideo(bool force = false)
            {
                // Passing force skips both checks (a fish already caught, or the video already
                // played) and always shows the video.
                if (!force)
                {
                    // Do not play the video once a fish was caught or the video was already played
                    if (ActionTracker.GetTrackCount("num-fish-caught") > 0L
                     || ActionTracker.GetTrackCount(ActionTracker.ConstructPath("ftue-video-played", FTUE_VIDEO_ID)) > 0L)
                    {
                        return;
                    }
                }

                this.videoModal = AssetManager.Instance.Instantiate<GameObject>("FTUEVideoPopup").GetComponent<GameStates.World.UI.FTUEVideoModal>();
                this.videoModal.transform.SetParent(WorldUI.Instance.transform, false);

                // A false Init means the video will not play, so the completion handler runs at
                // once to tear the modal down; the played count is recorded only when Init
                // succeeds.
                if (!this.videoModal.Init(FTUE_VIDEO_ID, this.OnFTUEVideoComplete))
                {
                    this.OnFTUEVideoComplete();
                }
                else
                {
                    // Track that we played the FTUE video
                    ActionTracker.Track(ActionTracker.ConstructPath("ftue-video-played", FTUE_VIDEO_ID), 1L, true);
                }
            }

            /// <summary>
            /// The null check makes repeat calls after teardown do nothing.
            /// </summary>
            public void OnFTUEVideoComplete()
            {
                if (this.videoModal != null)
                {
                    this.videoModal.Dispose();
                    Destroy(this.videoModal.gameObject);
                    this.videoModal = null;
                }
            }

            /// <summary>
            /// Returns the existing marker when one already follows this catchable, so repeated
            /// FISH_CREATE_MARKER events for one fish do not stack overlays.
            /// </summary>
            private RevealedFishMarker CreateFishMarker(CatchableView catchable)
            {
                // Check to see if we already have this marker present
                foreach (var m in fishMarkers)
                {
                    if (m.TrackedTarget == catchable)
                    {
                        return m;
                    }
                }

                // Create our new marker and track it in our list!
                RevealedFishMarker marker = Instantiate(fishMarkerTemplate);
                marker.transform.SetParent(markerParent.transform, false);
                // The fishing camera lets the marker project its target into screen space.
                marker.Init(catchable, fishingAction.FishingView3D.FishingCamera);

                fishMarkers.Add(marker);
                return marker;
            }

            private void DestroyFishMarker(CatchableView catchable)
            {
                RevealedFishMarker markerToDestroy = null;
                foreach (var marker in fishMarkers)
                {
                    if (marker.TrackedTarget == catchable)
                    {
                        markerToDestroy = marker;
                        break;
                    }
                }

                if (markerToDestroy != null)
                {
                    // Taken out of the list before the outro, so later events and Dispose ignore
                    // it; the closure disposes and destroys it once the animation completes.
                    fishMarkers.Remove(markerToDestroy);

                    // Kick off Animation
                    markerToDestroy.PlayAnimOutro(() =>
                    {
                        markerToDestroy.Dispose();
                        Destroy(markerToDestroy.gameObject);
                    });
                }
            }

            public void HandleEvent(string eventType, object eventData)
            {
                switch (eventType)
                {
                    case "FISH_CREATE_MARKER":
                        // Both marker cases cast the payload, so senders must pass a
                        // CatchableView.
                        CreateFishMarker((CatchableView)eventData);
                        break;
                    case "FISH_DESTROY_MARKER":
                        DestroyFishMarker((CatchableView)eventData);
                        break;
                    case "FISH_TOOL_SELECTED_EVENT":
                        {
                            // While any tool is dragged, every tool stops taking clicks; the
                            // deselected case turns them back on.
                            foreach (FishingToolElement ft in fishingTools)
                            {
                                ft.SetCollidersEnabled(false);
                            }
                        }
                        break;
                    case "FISH_TOOL_DESELECTED_EVENT":
                        {
                            foreach (FishingToolElement ft in fishingTools)
                            {
                                ft.SetCollidersEnabled(true);
                            }
                        }
                        break;
                }
            }

            /// <summary>
            /// Other item types are ignored, and the id, quantity and context are not used.
            /// </summary>
            void OnInventoryModified(ItemDef.ItemType itemType, string itemId, long itemQuantity, ItemDeltaContext context)
            {
                if (itemType == ItemDef.ItemType.FishingTool)
                {
                    UpdateView();
                }
            }

            public void OnExitPressed()
            {
                // Unsubscribed before Complete, so further back presses no longer reach this
                // screen.
                InputManager.Instance.BackButtonPressed -= OnBackButtonPressed;
                fishingAction.Complete();
            }

            public void OnFeedingMenuButtonClicked()
            {
                fishingAction.OpenFeedingMenu();
            }

            private int OnToolElementSort(Transform a, Transform b)
            {
                FishingToolElement elementA = a.GetComponent<FishingToolElement>();
                FishingToolElement elementB = b.GetComponent<FishingToolElement>();

                // Sorts ascending by LevelReq: a tool needing level 3 comes before one needing 10,
                // and equal requirements return 0.
                return elementA.FishingToolDef.LevelReq.CompareTo(elementB.FishingToolDef.LevelReq);
            }

            //public property
            public Transform TweenItemToTranform
            {
                get
                {
                    return tweenItemToTransform;
                }
            }

            public void OnHowToFishButtonPressed()
            {
                // Queues a one-button generic popup with the localized how-to-play title and body.
                PopupManager.Queue.Push("generic", null, null, new PropertyContainer(new object[]
                {
                    "numButtons", 1,
                    "titleText", LocalizationUtils.Get("fishing-howtoplay-title"),
                    "bodyText", LocalizationUtils.Get("fishing-howtoplay-body"),
                    "button1Text", LocalizationUtils.Get("ok"),
                    "button1Style", Kitty.UI.Popup.GenericPopup.ButtonStyle.Neutral
                }), string.Empty);
            }

            /// <summary>
            /// The back button acts exactly like the exit button.
            /// </summary>
            private void OnBackButtonPressed(object sender, EventArgs e)
            {
                OnExitPressed();
            }
        }
    }
}
