/*
 * Drives one fishing-tool button in the tool tray. Init compares the player's level with the
 * tool's level requirement to lock or unlock it, loads its icon, and wires the tooltip, drag-start
 * and global fishing events. Starting a drag either opens the shop when none are owned, or hides
 * the button, tracks the dragged copy and broadcasts selected, moved and deselected events for
 * other fishing code to act on. Global disable and enable events switch its colliders, and Dispose
 * mirrors Init by dropping every subscription and ending any drag still under way.
 */
using Core;
using Kitty.DataModel;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using Kitty.NGUI;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using TMPro;
using UnityEngine;

namespace Kitty
{
    namespace GameStates.World.Fishing
    {
        public class FishingToolElement : MonoBehaviour, IEventHandler
        {
            /// <summary>
            /// World-space Y added once to the drag copy when the drag starts.
            /// </summary>
            private const float DRAG_OFFSET = 0.1f;   // The amount to offset Y during a drag

            /// <summary>
            /// Names of the two states Init switches uiStateController between.
            /// </summary>
            private const string STATE_UNLOCKED = "Unlocked"; 
            private const string STATE_LOCKED = "Locked";

            [SerializeField]
            private UIAsyncTexture toolIcon;
            [SerializeField]
            private UIButton addMoreButton;
            [SerializeField]
            private GameObject quantityObject;
            [SerializeField]
            private TextMeshPro quantityLabel;
            [SerializeField]
            private SGNUIDragDropItem dragDropItem;
            [SerializeField]
            private Kitty.UI.Tooltips.TooltipReceiver tooltipReceiver;
            [SerializeField]
            private UIStateController uiStateController;

            [Header("Selection Colors")]
            [SerializeField]
            private Color defaultColor = Color.white;
            [SerializeField]
            private Color validSelectionColor = Color.green;
            [SerializeField]
            private Color invalidSelectionColor = Color.red;

            // Private variables
            private FishingToolDef toolDef;
            /// <summary>
            /// The copy being dragged: set only when a drag starts with stock owned, and cleared by
            /// RemoveCurrentDragItem.
            /// </summary>
            private SGNUIDragDropItem currentDragItem;
            /// <summary>
            /// Set once in Init; it gates the quantity refresh in UpdateView, drag interaction and
            /// which tooltip body is shown.
            /// </summary>
            private bool unlocked;

            // Public properties
            public FishingToolDef FishingToolDef
            {
                get
                {
                    return toolDef;
                }
            }

            // Initialize
            public void Init(FishingToolDef toolDef)
            {
                this.toolDef = toolDef;

                // Equal values unlock: at level 5 a tool with LevelReq 5 is unlocked, and one with
                // LevelReq 6 is locked.
                unlocked = PlayerModel.Instance.Level >= toolDef.LevelReq;
                uiStateController.ChangeState(!unlocked ? STATE_LOCKED : STATE_UNLOCKED);

                if (!unlocked)
                {
                    // For a locked tool, pins the icon's maximum tween alpha to the alpha it has
                    // right now.
                    toolIcon.MaxTweenAlpha = toolIcon.alpha;
                }

                toolIcon.SetTextureAssetId(toolDef.IconAssetId);
                UpdateView();

                // Both touch scaling and interactivity follow the lock state.
                dragDropItem.scaleUpOnTouch = dragDropItem.interactable = unlocked;

                // Subscriptions
                tooltipReceiver.ShowTooltipEvent += OnShowTooltip;
                dragDropItem.DragDropStartedEvent += DragDropItem_DragDropStartedEvent;

                // Each subscription here is paired with an Unsubscribe in Dispose, and the events
                // are handled in HandleEvent.
                GlobalEventDispatcher.Subscribe("FISH_SELECTION_UPDATED_EVENT", this, true);
                GlobalEventDispatcher.Subscribe("FISH_TOOL_DISABLE_EVENT", this, true);
                GlobalEventDispatcher.Subscribe("FISH_TOOL_ENABLE_EVENT", this, true);
            }

            public void UpdateView()
            {
                // Locked tools skip this block, so their quantity visuals are never changed here.
                if (unlocked)
                {
                    long count = InventoryManager.InventoryItemCount(ItemDef.ItemType.FishingTool, toolDef.Id);

                    // With 3 owned, the label shows "3" and the add-more button is hidden; with 0
                    // owned, the label and quantity object are hidden and the add-more button
                    // shows instead.
                    bool countGreaterThanZero = count > 0L;

                    // Update label
                    quantityLabel.gameObject.SetActive(countGreaterThanZero);
                    quantityLabel.text = count.ToString();

                    // Update quantity
                    addMoreButton.gameObject.SetActive(!countGreaterThanZero);
                    quantityObject.SetActive(countGreaterThanZero);
                }
            }

            // Dispose
            public void Dispose()
            {
                // Unsubscribe
                tooltipReceiver.ShowTooltipEvent -= OnShowTooltip;

                GlobalEventDispatcher.Unsubscribe("FISH_SELECTION_UPDATED_EVENT", this);
                GlobalEventDispatcher.Unsubscribe("FISH_TOOL_DISABLE_EVENT", this);
                GlobalEventDispatcher.Unsubscribe("FISH_TOOL_ENABLE_EVENT", this);
                dragDropItem.DragDropStartedEvent -= DragDropItem_DragDropStartedEvent;

                // Ends a drag still in flight, so the copy's handlers are removed and the original
                // button is shown again before toolDef is cleared.
                if (currentDragItem != null)
                {
                    RemoveCurrentDragItem();
                }

                // Cleared last because RemoveCurrentDragItem above calls UpdateView, which reads
                // toolDef.
                toolDef = null;
            }

            /// <summary>
            /// Also reached when a drag is attempted with nothing owned; the shop's close callback
            /// refreshes the counts.
            /// </summary>
            public void OnBuyMorePressed()
            {
                // Show the popup
                WorldUI.Instance.ShowFishingShopMenu(toolDef.Id, OnFishingShopMenuClosed);
            }

            // Callbacks
            void OnFishingShopMenuClosed()
            {
                UpdateView();
            }

            /// <summary>
            /// FishingUI switches this on every element while any tool is being dragged, and the
            /// global disable and enable events switch it too.
            /// </summary>
            public void SetCollidersEnabled(bool enabled)
            {
                addMoreButton.GetComponent<Collider>().enabled = enabled;
                dragDropItem.GetComponent<Collider>().enabled = enabled;
            }

            public void SetSelectionState(ChunkObjectSelection selectionState)
            {
                // Update the color based on the new state
                Color color = defaultColor;

                switch (selectionState)
                {
                    case ChunkObjectSelection.Valid:
                        color = validSelectionColor;
                        break;
                    case ChunkObjectSelection.Invalid:
                        color = invalidSelectionColor;
                        break;
                }

                // Tints only the dragged copy, so a drag must be active; HandleEvent checks for
                // one before calling this.
                currentDragItem.GetComponent<UIWidget>().color = color;
            }

            public void HandleEvent(string eventType, object eventData)
            {
                switch (eventType)
                {
                    case "FISH_SELECTION_UPDATED_EVENT":
                        // Update the UI based on the new state
                        if (currentDragItem != null)
                        {
                            // eventData is cast directly, so this event's payload must be a
                            // ChunkObjectSelection.
                            SetSelectionState((ChunkObjectSelection)eventData);
                        }
                        break;
                    case "FISH_TOOL_DISABLE_EVENT":
                        {
                            // Cancels any drag under way (RemoveCurrentDragItem also runs when
                            // none is active) before blocking input.
                            RemoveCurrentDragItem();
                            SetCollidersEnabled(false);
                        }
                        break;
                    case "FISH_TOOL_ENABLE_EVENT":
                        SetCollidersEnabled(true);
                        break;
                }
            }

            private void OnShowTooltip(GameObject tooltipTarget)
            {
                PropertyContainer tooltipData = new PropertyContainer();
                tooltipData.Add("header_loc_id", LocalizationUtils.Get(toolDef.DisplayNameId));

                if (unlocked)
                {
                    // The body key is the tool id plus "-tooltip"; locked tools instead show
                    // "unlocks-at-level" with their LevelReq put in place of {LEVEL}.
                    tooltipData.Add("body_loc_id", LocalizationUtils.Get(toolDef.Id + "-tooltip"));
                }
                else
                {
                    tooltipData.Add("body_loc_id", LocalizationUtils.Get("unlocks-at-level", new System.Collections.Generic.Dictionary<string, string> { { "{LEVEL}", toolDef.LevelReq.ToString() } }));
                }

                TooltipManager.ShowTooltip(
                    TooltipManager.TooltipType.HEADER_BODY,
                    TooltipManager.TooltipShowSide.RIGHT,
                    tooltipTarget.transform,
                    tooltipData
                );
            }

            // Callbacks
            void DragDropItem_DragDropStartedEvent(GameObject dragCopy)
            {
                // With nothing owned, the drag is refused: the shop opens and the new drag copy is
                // destroyed, so the original button stays where it is.
                if (InventoryManager.InventoryItemCount(ItemDef.ItemType.FishingTool, toolDef.Id) == 0L)
                {
                    OnBuyMorePressed();
                    UnityEngine.Object.Destroy(dragCopy);
                }
                else
                {
                    // Hide the drag/droppable item after we start dragging it
                    dragDropItem.gameObject.SetActive(false);

                    // Save a ref to this item as it's the thing we're currently dragging
                    currentDragItem = dragCopy.GetComponent<SGNUIDragDropItem>();
                    // Both handlers are removed again in RemoveCurrentDragItem.
                    currentDragItem.DragDropMovedEvent += OnCurrentDragMoved;
                    currentDragItem.DragDropReleasedEvent += OnCurrentDragReleased;

                    // Apply Y offset so the placed fish doesn't appear obscured by the drag item itself
                    Vector3 pos = currentDragItem.transform.position;
                    // Moves the copy up by DRAG_OFFSET once; nothing here applies it again on
                    // later moves.
                    pos.y += DRAG_OFFSET;
                    currentDragItem.transform.position = pos;

                    // FishingUI reacts by disabling every tool's colliders until
                    // FISH_TOOL_DESELECTED_EVENT arrives.
                    GlobalEventDispatcher.DispatchEvent("FISH_TOOL_SELECTED_EVENT", toolDef);

                    long ownedCount = InventoryManager.InventoryItemCount(ItemDef.ItemType.FishingTool, toolDef.Id);
                    // Shows the count as if the dragged tool were already used: with 3 owned, the
                    // label reads 2 during the drag, and UpdateView in RemoveCurrentDragItem puts
                    // back the real inventory count.
                    ownedCount--;
                    quantityLabel.text = ownedCount.ToString();
                }
            }

            private void OnCurrentDragMoved(Vector2 delta)
            {
                // Projects the copy's world position through the current UI camera, so listeners
                // get a screen-space point on each move.
                Vector3 screenPos = UICamera.currentCamera.WorldToScreenPoint(currentDragItem.transform.position);
                GlobalEventDispatcher.DispatchEvent("FISH_TOOL_MOVE_EVENT", screenPos);
            }

            private void OnCurrentDragReleased(GameObject draggedObject)
            {
                // Sent before cleanup, so FishingUI re-enables the tools' colliders as the drag
                // ends.
                GlobalEventDispatcher.DispatchEvent("FISH_TOOL_DESELECTED_EVENT", null);
                RemoveCurrentDragItem();
            }

            /// <summary>
            /// Shared by release, the disable event and Dispose; with no active drag it only shows
            /// the button again and refreshes the view.
            /// </summary>
            private void RemoveCurrentDragItem()
            {
                if (currentDragItem != null)
                {
                    currentDragItem.DragDropReleasedEvent -= OnCurrentDragReleased;
                    currentDragItem.DragDropMovedEvent -= OnCurrentDragMoved;

                    // StopDragging is given the copy's own GameObject.
                    currentDragItem.StopDragging(currentDragItem.gameObject);
                    currentDragItem = null;
                }

                // Re-enable the object we were hijacking during the drag event so that it re-orders correctly
                dragDropItem.gameObject.SetActive(true);

                // Replaces the reduced preview count with the real inventory count.
                UpdateView();
            }
        }
    }
}
