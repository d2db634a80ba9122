/*
 * Tracks the fishing tool currently held, what it targets under the pointer, and how it is
 * applied. SetTool picks or clears the tool. UpdateTarget, fed screen points, finds targets with a
 * single raycast (Lure) or a sphere overlap around where the ray meets the y = 0 plane (Net,
 * DestroyObstacle, Radar). It marks those targets through SelectionFunc and broadcasts the
 * selection state. UseTool may consume one inventory item, runs each selected object's own
 * UseTool, and moves the scene once every object has reported back. Init must be called before
 * anything else.
 */
using System;
using System.Collections.Generic;
using Core;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
    using Constants = Kitty.Events.EventTypes;
    public class FishingToolController: IEventHandler
    {
        /// <summary>
        /// Maximum length, in world units, of the Lure raycast.
        /// </summary>
        private const float FISHING_RAYCAST_DIST = 2500.0f;
        private Plane[] fishingCameraPlane;
        private Camera fishingCamera;
        private int fishingLayerMask;
        private IRadiusIndicator radiusIndicator;

        private FishingToolDef toolDef;

        public Action<ChunkObjectView, ChunkObjectSelection> SelectionFunc
        {
            get { return selectionFunc;}
            set { selectionFunc = value; }
        }

        public Func<ChunkObjectView, IEnumerable<ChunkObjectView>> GetObstructionsFunc
        {
            get { return getObstructionsFunc; }
            set { getObstructionsFunc = value; }
        }

        /// <summary>
        /// By default, selection state is shown by calling the object's own SetSelection. Assigning
        /// SelectionFunc replaces this for every select and deselect.
        /// </summary>
        private Action<ChunkObjectView, ChunkObjectSelection> selectionFunc = (chunkObject, selection) => { chunkObject.SetSelection(selection); };

        private Func<ChunkObjectView, IEnumerable<ChunkObjectView>> getObstructionsFunc = (chunkObject) => { return chunkObject.Obstructions; };

        /// <summary>
        /// UpdateTarget replaces this list with the list it builds. DeselectAllObjects empties
        /// whatever list is current. After Dispose it is null.
        /// </summary>
        private List<ChunkObjectView> SelectedObjects { get; set; }

        private float moveToNewChunkDistance;

        /// <summary>
        /// Result of the last UpdateTarget. SetTool resets it to false, so a release right after
        /// choosing a tool does nothing.
        /// </summary>
        public bool IsValid { get; private set; }

        public FishingToolDef FishingToolDef
        {
            get
            {
                return toolDef;
            }
        }

        public void Init(Camera fishingCamera, IRadiusIndicator radiusIndicator, float moveToNewChunkDistance)
        {
            this.moveToNewChunkDistance = moveToNewChunkDistance;
            this.fishingCamera = fishingCamera;

            

            // Frustum planes are cached here. CanBeTargeted uses them to reject colliders outside
            // the camera view.
            fishingCameraPlane = GeometryUtility.CalculateFrustumPlanes(fishingCamera);

            this.radiusIndicator = radiusIndicator;
            radiusIndicator.Active = false;

            fishingLayerMask = LayerMask.GetMask("Fishing");
            SelectedObjects = new List<ChunkObjectView>();

            GlobalEventDispatcher.Subscribe(Constants.FISH_TOOL_DISABLE_EVENT, this);
        }

        public void Dispose()
        {
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_TOOL_DISABLE_EVENT, this);
            SetTool(null);
            SelectedObjects.Clear();
            SelectedObjects = null;
            radiusIndicator = null;
            fishingCamera = null;
        }

        /// <summary>
        /// Passing null clears the tool. Either way, old targets are deselected and the radius
        /// indicator is shown or hidden to match the new tool.
        /// </summary>
        public void SetTool(FishingToolDef toolDef)
        {
            this.toolDef = toolDef;
            IsValid = false;
            DeselectAllObjects();
            UpdateRadiusIndicator();
        }

        /// <summary>
        /// Remembers the tool at call time, because the completion callbacks below can run after
        /// the tool has changed.
        /// </summary>
        public void UseTool(FishingController controller)
        {
            FishingToolDef usedToolDef = this.toolDef;

            

            // The kitten bonus roll may spare the item; otherwise one item of this tool is
            // removed.
            if (ShouldConsumeFishingTool(usedToolDef))
            {
                InventoryManager.RemoveFishingInventoryToolItem(usedToolDef.Id, 1, "Fishing", string.Empty);
            }

            // Counts the selected objects still working. Each object's completion callback
            // decrements it, and the move happens when the last one reports. For example, with
            // three targets the move fires on the third callback.
            int checkSum = SelectedObjects.Count;

            // Catchables that are on screen but not targeted. If some remain, the tool's own
            // MoveDist is used; otherwise the scene moves by moveToNewChunkDistance.
            List<CatchableView> catchableViewsNotSelected = controller.FishingAction.FishingView3D.GetAllCatchableViews(true);

            foreach (ChunkObjectView chunkObjectView in SelectedObjects)
            {
                if (chunkObjectView is CatchableView)
                {
                    CatchableView catchableView = chunkObjectView as CatchableView;
                    catchableViewsNotSelected.Remove(catchableView);
                }
            }

            foreach (ChunkObjectView view in SelectedObjects)
            {
                view.UseTool(toolDef, controller, () =>
                {
                    checkSum--;

                    if (checkSum == 0 && usedToolDef.MoveDist>0)
                    {
                        if (catchableViewsNotSelected.Count > 0)
                            controller.Move(usedToolDef.MoveDist);
                        else
                        {

                            controller.Move(moveToNewChunkDistance);
                        }
                    }
                });
            }

            // With no targets, such as for the Move tool, the scene moves by MoveDist straight
            // away.
            if (SelectedObjects.Count == 0 && usedToolDef.MoveDist > 0)
            {
                controller.Move(usedToolDef.MoveDist);
            }
        }

        /// <summary>
        /// Does nothing while no tool is held. Each call re-runs the whole check and broadcasts a
        /// new selection state.
        /// </summary>
        public void UpdateTarget(Vector3 screenPoint)
        {
            if (this.toolDef == null)
            {
                return;
            }

            List<ChunkObjectView> chunkObjects = null;
            ChunkObjectSelection selectState = ChunkObjectSelection.None;
            IsValid = false;
            Ray screenRay = fishingCamera.ScreenPointToRay(screenPoint);

            var viewportPoint = fishingCamera.ScreenToViewportPoint(screenPoint);
            // A point outside the 0–1 viewport range, meaning off the camera's view, is never
            // valid.
            bool isValidPt = !(viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1);

            switch (this.toolDef.ActionType)
            {
                case FishingToolDef.ToolAction.Lure:
                    IsValid = isValidPt && SingleTargetCheck(screenRay, this.toolDef, out chunkObjects);
                    break;
                case FishingToolDef.ToolAction.Net:
                case FishingToolDef.ToolAction.DestroyObstacle:
                case FishingToolDef.ToolAction.Radar:
                    IsValid = isValidPt && RadiusCheck(screenRay, this.toolDef, out chunkObjects);
                    // The radius indicator shows whenever the point is on screen, even if nothing
                    // is inside the radius.
                    radiusIndicator.Active = isValidPt;
                    break;
                case FishingToolDef.ToolAction.Move:
                default:
                    // Move needs no target: any on-screen point is valid, and no objects are
                    // selected.
                    IsValid = isValidPt;
                    selectState = IsValid ? ChunkObjectSelection.Valid : ChunkObjectSelection.None;
                    break;
            }
                                    

            // Objects that are still targeted are skipped, so they are not reset to None just
            // before being marked again.
            DeselectAllObjects(chunkObjects);
            

            if (chunkObjects != null && chunkObjects.Count > 0)
            {
                // When targets were found but the check failed, they are marked Invalid. This lets
                // a player see which objects block the tool.
                selectState = IsValid ? ChunkObjectSelection.Valid : ChunkObjectSelection.Invalid;
                SelectedObjects = chunkObjects;

                foreach (ChunkObjectView chunkView in SelectedObjects)
                {
                    SelectionFunc.Invoke(chunkView, selectState);
                }
            }
            else
            {
                SelectedObjects.Clear();
            }

            // Move and Lure without a hit, and radius tools with nothing in range, broadcast None.
            // The Move tool over a valid point broadcasts Valid.
            GlobalEventDispatcher.DispatchEvent(Constants.FISH_SELECTION_UPDATED_EVENT, selectState);
        }

        private void UpdateRadiusIndicator()
        {
            if (toolDef == null)
            {
                radiusIndicator.Active = false;
                return;
            }

            switch (toolDef.ActionType)
            {

                case FishingToolDef.ToolAction.Net:
                case FishingToolDef.ToolAction.DestroyObstacle:
                case FishingToolDef.ToolAction.Radar:
                    radiusIndicator.Active = true;
                    radiusIndicator.Radius = GetModifiedToolRadius(toolDef);
                    break;
                case FishingToolDef.ToolAction.Lure:
                case FishingToolDef.ToolAction.Move:
                default:
                    radiusIndicator.Active = false;
                    break;
            }
        }

        /// <summary>
        /// Even when a target or an obstruction is not a valid target, the list is still returned
        /// alongside false, so UpdateTarget can mark the targets Invalid.
        /// </summary>
        private bool SingleTargetCheck(Ray screenRay, FishingToolDef toolDef, out List<ChunkObjectView> chunkObjects)
        {
            RaycastHit hit;
            ChunkObjectView chunkObject;

            if (Physics.Raycast(screenRay, out hit, FISHING_RAYCAST_DIST, fishingLayerMask)
                && CanBeTargeted(hit.collider, toolDef, out chunkObject))
            {
                chunkObjects = new List<ChunkObjectView>() {chunkObject};


                if (IncludeObstructions(toolDef))
                {
                    chunkObjects.AddRange(getObstructionsFunc.Invoke(chunkObject));
                }

                foreach (var chunkObj in chunkObjects)
                {
                    if (!IsValidTarget(chunkObj, toolDef))
                    {
                        return false;
                    }
                }

                return true;
            }

            chunkObjects = null;
            return false;
        }

        
        /// <summary>
        /// Horizontal plane through the origin with an upward normal. The radius tools aim at the
        /// point where the pointer ray meets it.
        /// </summary>
        static Plane fishingPlane = new Plane(Vector3.up, Vector3.zero);

        /// <summary>
        /// If the ray is parallel to the plane or points away from it, there are no targets. The
        /// overlap uses no layer mask, so CanBeTargeted filters the hits. If any targetable object
        /// is an invalid target, the result is false, but the list is still returned.
        /// </summary>
        private bool RadiusCheck(Ray screenRay, FishingToolDef toolDef, out List<ChunkObjectView> chunkObjects)
        {
            

            float enter;
            if (fishingPlane.Raycast(screenRay, out enter))
            {
                chunkObjects = new List<ChunkObjectView>();

                Vector3 rayPlanePos = screenRay.GetPoint(enter);
                radiusIndicator.Position = rayPlanePos;

                Collider[] colliders = Physics.OverlapSphere(rayPlanePos, GetModifiedToolRadius(toolDef));

                if (colliders.Length == 0)
                    return false;

                bool hasInvalidTarget = false;

                foreach (Collider col in colliders)
                {
                    ChunkObjectView chunkObject;

                    if (CanBeTargeted(col, toolDef, out chunkObject))
                    {
                        chunkObjects.Add(chunkObject);

                        if (!IsValidTarget(chunkObject, toolDef))
                        {
                            hasInvalidTarget = true;
                        }
                    }
                }
                return !hasInvalidTarget && chunkObjects.Count > 0;
            }
            chunkObjects = null;
            return false;
        }

        private bool CanBeTargeted(Collider collider, FishingToolDef toolDef, out ChunkObjectView chunkObject)
        {
            chunkObject = collider.GetComponentInParent<ChunkObjectView>();
            // A collider counts only if it belongs to a ChunkObjectView, its bounds touch the
            // camera view, and the object accepts this tool's action.
            return chunkObject != null && GeometryUtility.TestPlanesAABB(fishingCameraPlane, collider.bounds) && chunkObject.CanBeTargeted(toolDef.ActionType);
        }

        private bool IsValidTarget(ChunkObjectView chunkObject, FishingToolDef toolDef)
        {
            return chunkObject.IsValidTarget(toolDef.ActionType);
        }

        private bool IncludeObstructions(FishingToolDef toolDef)
        {
            // Only Lure also pulls in the obstructions of the object it hits.
            return toolDef.ActionType == FishingToolDef.ToolAction.Lure;
        }

        /// <summary>
        /// Every selected object not in objectsToIgnore goes back to None, and the list is then
        /// emptied.
        /// </summary>
        private void DeselectAllObjects(List<ChunkObjectView> objectsToIgnore = null)
        {
            foreach (ChunkObjectView chunkView in SelectedObjects)
            {
                if (objectsToIgnore != null && objectsToIgnore.Contains(chunkView))
                    continue;

                SelectionFunc.Invoke(chunkView, ChunkObjectSelection.None);
            }
            SelectedObjects.Clear();
        }

        /// <summary>
        /// The bonus percentage is the chance of keeping the item. For example, at 25 a roll below
        /// 25 out of 100 spares it. Tools other than Move, Lure and Net are always consumed.
        /// </summary>
        private bool ShouldConsumeFishingTool(FishingToolDef fishingToolDef)
        {
            // Lovely hack job here for the kitten modifier

            string kittenModifierName;

            switch (fishingToolDef.ActionType)
            {
                case FishingToolDef.ToolAction.Move:
                    kittenModifierName = "kitten-bonus-fishing-paddle";
                    break;
                case FishingToolDef.ToolAction.Lure:
                    kittenModifierName = "kitten-bonus-fishing-hook";
                    break;
                case FishingToolDef.ToolAction.Net:
                    kittenModifierName = "kitten-bonus-fishing-net";
                    break;
                default:
                    return true; // consume   
            }

            float percentageToReturn = KittenBonusManager.GetCurrentBonusPercentage(kittenModifierName);


            return UnityEngine.Random.Range(0.0f, 100.0f) >= percentageToReturn;
        }

        /// <summary>
        /// Radar and DestroyObstacle radii are scaled by their kitten bonus; every other tool uses
        /// its raw radius.
        /// </summary>
        private float GetModifiedToolRadius(FishingToolDef fishingToolDef)
        {
            switch (fishingToolDef.ActionType)
            {
                case FishingToolDef.ToolAction.Radar:
                    return KittenBonusManager.GetBonusModifiedItemValue(fishingToolDef.Radius, "kitten-bonus-fishing-radar");
                case FishingToolDef.ToolAction.DestroyObstacle:
                    return KittenBonusManager.GetBonusModifiedItemValue(fishingToolDef.Radius, "kitten-bonus-fishing-dynamite");
                default:
                    return fishingToolDef.Radius;
            }
        }




        

        public void HandleEvent(string eventType, object eventData)
        {
            switch (eventType)
            {
                // While the scene moves, the radius indicator is hidden.
                case Constants.FISH_TOOL_DISABLE_EVENT:
                    radiusIndicator.Active = false;
                    break;
            }
        }
    }
}
