/*
 * Builds and runs the 3D fishing scene. Init lays out one ChunkView per chunk in the controller's
 * model, places the fishing cat, and sets up a FishingToolController and the rock scroller. The
 * root then listens on the global dispatcher for move, chunk add/remove and tool events. While a
 * move tween runs, incoming events are queued and replayed in arrival order once the move ends. A
 * move slides moveableRoot left, and the Moving setter turns tool input off and on through
 * disable/enable events. Dispose undoes Init: it unsubscribes, destroys the chunk views, releases
 * the cat and hides the camera.
 */
using System.Collections.Generic;
using System;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using Core;
using Kitty.Characters;
using UnityEngine;
using Kitty.Sound;
using Kitty.Utils.Localization;

namespace Kitty.GameStates.World.Fishing
{
    using Constants = Kitty.Events.EventTypes;
    public class FishingRoot : MonoBehaviour, IEventHandler
    {

        private const string FISH_CAT_ID = "fishingcat";
        private const string FISH_CAT_IDLE_ANIM = "idle_fishing";
        private const string FISH_CAT_CATCH_ANIM = "catch";
        private const string FISH_CAT_BLEND_ANIM = "idle_hook_blend";
        private const string FISH_CAT_BOAT_MOVE_ANIM = "boat_move";
        private const string FISH_CAT_DEFAULT_ANIM = "idle";

        [SerializeField] private Camera fishingCamera;
        [SerializeField] private Transform spawnAnchor;
        [SerializeField] private Transform moveableRoot;
        [SerializeField] private Transform fishingCatSpawnRoot;
        [SerializeField] private FishingFXContainer fishingFX;
        [SerializeField] private ChunkView chunkViewTemplate;
        [SerializeField] private FishingRadiusIndicator radiusSelectionIndicator;
        [SerializeField] private FishingRockScroller rockScroller;

        [Header("Tweak Variables")]
        [SerializeField] private float moveSpeed;
        [SerializeField] private float minMoveTime = .5f;

        /// <summary>
        /// When greater than 0, a finished move with no catchable fully on screen triggers a
        /// further move by this distance. The tool controller also uses it when a tool leaves no
        /// visible catchables. A value of 0 turns this auto-advance off.
        /// </summary>
        [SerializeField] private float moveToNewChunkDistance = 0;

        private FishingController controller;

        /// <summary>
        /// Kept in step with the model's chunk list: a view's position in this list is its chunk
        /// index, and RemoveChunk renumbers the views after a removal.
        /// </summary>
        private List<ChunkView> chunkViews = new List<ChunkView>();

        private Character fishingCharacter;

        /// <summary>
        /// X position where the next chunk view will be placed. CreateChunkView advances it by each
        /// chunk's width, and Move subtracts every move amount from it.
        /// </summary>
        private Vector3 currentSpawnPoint;

        /// <summary>
        /// Computed once in Init from fishingCamera. GetAllCatchableViews uses these planes to test
        /// whether catchables are on screen.
        /// </summary>
        private Plane[] fishingCameraPlane;

        /// <summary>
        /// Change this only through Moving, so that the tool enable/disable events fire and queued
        /// events get drained.
        /// </summary>
        private bool moving = false;

        /// <summary>
        /// Holds events that arrive during a move, or while older events are still waiting, so that
        /// they are handled later in arrival order.
        /// </summary>
        private Queue<KeyValuePair<string, object>> pendingEvents = new Queue<KeyValuePair<string, object>>();

        private FishingToolController toolController;

        private bool Moving
        {
            get { return moving; }
            set
            {
                moving = value;
                if (!moving)
                {
                    // signal tool controller to be able to accept input when its done moving
                    GlobalEventDispatcher.DispatchEvent(Constants.FISH_TOOL_ENABLE_EVENT);
                    // Draining stops early if a replayed event starts a new move, for example a
                    // queued FISH_MOVE_EVENT. The rest of the queue then waits for that move to
                    // finish.
                    DrainPendingEvents();
                    
                }
                else
                {
                    GlobalEventDispatcher.DispatchEvent(Constants.FISH_TOOL_DISABLE_EVENT);
                }
            }
        }

        public Camera FishingCamera
        {
            get { return fishingCamera; }
        }

        public FishingFXContainer FishingFX
        {
            get { return fishingFX; }
        }

        public void Init(FishingController controller)
        {
            this.controller = controller;
            fishingCameraPlane = GeometryUtility.CalculateFrustumPlanes(fishingCamera);

            // Dispose hides the camera again.
            fishingCamera.gameObject.SetActive(true);

            // The template stays hidden; CreateChunkView activates each copy made from it.
            chunkViewTemplate.gameObject.SetActive(false);

            CreateWorld();

            // create cat
            fishingCharacter = CharacterManager.GetCharacter(FISH_CAT_ID);
            // An existing cat is reused. Otherwise the cat is created and then parented and set to
            // idle in the creation callback, which uses the field assigned from CreateCharacter's
            // return value.
            if (fishingCharacter == null)
            {
                fishingCharacter = CharacterManager.CreateCharacter(FISH_CAT_ID, (x) =>
                {
                    fishingCharacter.transform.SetParent(fishingCatSpawnRoot, false);
                    fishingCharacter.PlayAnimation(FISH_CAT_IDLE_ANIM, true, null);
                });
            }
            else
            {
                fishingCharacter.transform.SetParent(fishingCatSpawnRoot, false);
                fishingCharacter.PlayAnimation(FISH_CAT_IDLE_ANIM, true, null);
            }

            toolController = new FishingToolController();
            toolController.Init(FishingCamera, radiusSelectionIndicator, moveToNewChunkDistance);

            rockScroller.Init(moveSpeed, minMoveTime);

            // Dispose unsubscribes from these same six events.
            GlobalEventDispatcher.Subscribe(Constants.FISH_MOVE_EVENT, this);
            GlobalEventDispatcher.Subscribe(Constants.FISH_CHUNK_CREATED_EVENT, this);
            GlobalEventDispatcher.Subscribe(Constants.FISH_CHUNK_REMOVED_EVENT, this);
            GlobalEventDispatcher.Subscribe(Constants.FISH_TOOL_SELECTED_EVENT, this);
            GlobalEventDispatcher.Subscribe(Constants.FISH_TOOL_DESELECTED_EVENT, this);
            GlobalEventDispatcher.Subscribe(Constants.FISH_TOOL_MOVE_EVENT, this);

            // If no catchable is fully visible at start, the scene asks the controller to move by
            // the default chunk size. The subscriptions above are already in place, so any move
            // event this raises reaches this root.
            List<CatchableView> zonedCatchables = GetAllCatchableViews(true);
            if (zonedCatchables.Count == 0)
            {
                controller.Move(FishingManager.DefaultChunkSize);
            }


        }

        public void Dispose()
        {
            if (rockScroller != null)
            {
                rockScroller.Dispose();
            }

            if (toolController!=null)
            {
                toolController.Dispose();
                toolController = null;
            }

            if (chunkViews != null)
            {
                foreach (var chunkView in chunkViews)
                {
                    if (chunkView != null)
                    {
                        chunkView.Dispose();
                        Destroy(chunkView.gameObject);
                    }
                }
                
                chunkViews.Clear();
                chunkViews = null;
            }

           

            GlobalEventDispatcher.Unsubscribe(Constants.FISH_TOOL_MOVE_EVENT, this);
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_TOOL_DESELECTED_EVENT, this);
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_TOOL_SELECTED_EVENT, this);
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_CHUNK_REMOVED_EVENT, this);
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_CHUNK_CREATED_EVENT, this);
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_MOVE_EVENT, this);

            // The cat is sent back to its marker and set to the default idle animation. Only the
            // reference is dropped; the character itself is not destroyed here.
            if (fishingCharacter != null)
            {
                fishingCharacter.MoveToMarker();
                fishingCharacter.PlayAnimation(FISH_CAT_DEFAULT_ANIM, true, null);
                fishingCharacter = null;
            }

            if (fishingCamera != null)
            {
                fishingCamera.gameObject.SetActive(false);
            }
            
        }

        /// <summary>
        /// The first chunk starts one ChunkDist to the left of the anchor. For example, with an
        /// anchor at x = 0, ChunkDist = 10 and chunk widths of 20, the chunks are placed at x =
        /// -10, 10 and 30.
        /// </summary>
        private void CreateWorld()
        {
            chunkViews = new List<ChunkView>();
            
            IList<ChunkModel> chunks = controller.Model.Chunks;

            currentSpawnPoint = spawnAnchor.transform.position;
            currentSpawnPoint.x -= controller.Model.ChunkDist;

            for (int i = 0; i < chunks.Count; i++)
            {
                AddChunk(i);
            }
        }

        /// <summary>
        /// Indexes outside the model's chunk list are ignored. Whatever the index, the new view is
        /// added to the end of chunkViews and placed at currentSpawnPoint.
        /// </summary>
        private void AddChunk(int chunkIndex)
        {
            if (chunkIndex < 0 || chunkIndex >= controller.Model.Chunks.Count)
            {
                return;
            }

            ChunkModel chunkModel = controller.Model.Chunks[chunkIndex];
            ChunkDef chunkDef = controller.Def.Chunks[chunkModel.DefId];

            CreateChunkView(chunkDef, chunkModel, chunkIndex);
        }

        private void CreateChunkView(ChunkDef chunkDef, ChunkModel chunkModel, int chunkIndex)
        {
            ChunkView chunkView = Instantiate<ChunkView>(chunkViewTemplate);
            chunkView.gameObject.SetActive(true);

            chunkView.transform.SetParent(moveableRoot, false);
            chunkView.Init(this, chunkDef, chunkModel, chunkIndex, currentSpawnPoint);

            chunkViews.Add(chunkView);

            // Moves the spawn point past this chunk, so the next chunk sits directly after it.
            currentSpawnPoint.x += chunkDef.Width;
        }

        /// <summary>
        /// After a removal, the views behind the removed one get new indexes. For example, removing
        /// index 1 of four views turns the former indexes 2 and 3 into 1 and 2.
        /// </summary>
        private void RemoveChunk(int chunkIndex)
        {
            if (chunkViews != null && chunkViews.Count > chunkIndex)
            {
                ChunkView chunkView = chunkViews[chunkIndex];
                chunkViews.RemoveAt(chunkIndex);
                chunkView.Dispose();

                Destroy(chunkView.gameObject);

                for (int i = chunkIndex; i < chunkViews.Count; i++)
                {
                    ChunkView cView = chunkViews[i];
                    cView.UpdateChunkIndex(i);
                }
            }
        }

        /// <summary>
        /// With visibleOnly set, a catchable counts only if its bounds fall horizontally inside the
        /// camera view, not merely touch it.
        /// </summary>
        public List<CatchableView> GetAllCatchableViews(bool visibleOnly = false)
        {
            List<CatchableView> allCatchableViews = new List<CatchableView>();
            foreach (var chunkView in chunkViews)
            {
                foreach (var view in chunkView.ChunksObjects)
                {
                    if (view is CatchableView)
                    {
                        CatchableView catcheableView = view as CatchableView;
                        if (visibleOnly)
                        {
                            var bound = catcheableView.GetBounds();
                            if (GeometryUtility.TestPlanesAABB(fishingCameraPlane, bound))
                            {
                                // CalculateFrustumPlanes returns the left plane first and the
                                // right plane second, with normals facing inward. This check
                                // therefore requires the box's min corner to be inside the left
                                // edge and its max corner to be inside the right edge.
                                if (fishingCameraPlane[0].GetSide(bound.min) && fishingCameraPlane[1].GetSide(bound.max))
                                    allCatchableViews.Add(catcheableView);
                            }
                        }
                        else
                        {
                            allCatchableViews.Add(catcheableView);
                        }
                    }
                }
            }

            return allCatchableViews;
        }


        private void DrainPendingEvents()
        {
            while (pendingEvents.Count > 0 && !Moving)
            {
                var eventData = pendingEvents.Dequeue();
                HandleEvent_Internal(eventData.Key, eventData.Value);
            }
        }

        /// <summary>
        /// Events are also queued when the queue is not empty, even if no move is running. This
        /// stops a new event from overtaking older ones that are still waiting.
        /// </summary>
        public void HandleEvent(string eventType, object eventData)
        {
            if (Moving || pendingEvents.Count > 0)
            {
                pendingEvents.Enqueue(new KeyValuePair<string, object>(eventType, eventData));
                return;
            }

            HandleEvent_Internal(eventType, eventData);
        }

        private void HandleEvent_Internal(string eventType, object eventData)
        {
            switch (eventType)
            {
                case Constants.FISH_MOVE_EVENT:
                    {
                        float amountToMove = (float) eventData;
                        Move(amountToMove);
                    }
                    break;
                case Constants.FISH_CHUNK_CREATED_EVENT:
                    {
                        int index = (int) eventData;
                        AddChunk(index);
                    }
                    break;
                case Constants.FISH_CHUNK_REMOVED_EVENT:
                    {
                        int index = (int) eventData;
                        RemoveChunk(index);
                    }
                    break;
                case Constants.FISH_TOOL_SELECTED_EVENT:
                    {
                        toolController.SetTool((FishingToolDef)eventData);
                    }
                    break;
                case Constants.FISH_TOOL_DESELECTED_EVENT:
                    {
                        
                        // Releasing the tool uses it only if the last target check passed. The cat
                        // then plays the boat animation for the Move tool and the catch animation
                        // for other tools. A release without a valid target just returns the cat
                        // to the fishing idle.
                        if (toolController.IsValid)
                        {
                            toolController.UseTool(controller);

                            if (toolController.FishingToolDef != null && toolController.FishingToolDef.ActionType == FishingToolDef.ToolAction.Move)
                            {
                                fishingCharacter.PlayAnimation(FISH_CAT_BOAT_MOVE_ANIM, true, null);
                            }
                            else
                            {
                                fishingCharacter.PlayAnimation(FISH_CAT_CATCH_ANIM, true, null);
                            }
                           
                        }
                        else
                        {
                            fishingCharacter.PlayAnimation(FISH_CAT_IDLE_ANIM, true, null);
                        }
                        // Clearing the tool after every release, used or not, deselects its
                        // targets and hides the radius indicator.
                        toolController.SetTool(null);

                        
                    }
                    break;
                case Constants.FISH_TOOL_MOVE_EVENT:
                    {
                        Vector3 clickPt = (Vector3) eventData;
                        toolController.UpdateTarget(clickPt);

                        // The blend value is the pointer's screen x divided by the screen width: 0
                        // at the left edge and 1 at the right. For example, x = 480 on a
                        // 960-pixel-wide camera gives 0.5.
                        float blendAmount = clickPt.x / fishingCamera.pixelWidth;
                        fishingCharacter.Interpolate1DBlendTree(FISH_CAT_BLEND_ANIM, blendAmount, 0, "blend", LeanTweenType.easeOutQuad);

                    }
                    break;
            }
        }

        /// <summary>
        /// Sets Moving first, which disables tools and starts queuing events. moveableRoot then
        /// slides left by moveAmount, and MovingComplete runs when the tween ends.
        /// </summary>
        public void Move(float moveAmount)
        {
            fishingCharacter.PlayAnimation(FISH_CAT_BOAT_MOVE_ANIM, true, null);

            Moving = true;

            currentSpawnPoint.x -= moveAmount;

            LeanTween.cancel(gameObject);

            // The duration is distance divided by speed, but never less than minMoveTime. For
            // example, moving 5 at speed 20 gives 0.25, which is raised to the default minimum of
            // 0.5.
            LeanTween.moveLocalX(moveableRoot.gameObject, moveableRoot.localPosition.x-moveAmount, Mathf.Max(minMoveTime, moveAmount/moveSpeed)).setEase(LeanTweenType.easeInOutSine).setOnComplete(MovingComplete);
        }

        /// <summary>
        /// Clearing Moving re-enables tools and replays queued events before the visibility check.
        /// When nothing catchable is on screen, moves keep chaining until something is.
        /// </summary>
        protected void MovingComplete()
        {
            Moving = false;

            var visibleCatchables = controller.FishingAction.FishingView3D.GetAllCatchableViews(true);
            if (visibleCatchables.Count == 0 && moveToNewChunkDistance>0)
            {
                controller.Move(moveToNewChunkDistance);
            }
        }
    }
}
