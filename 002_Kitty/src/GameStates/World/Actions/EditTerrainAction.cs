/*
 * Lets the player paint terrain types onto grid cells, taking payment for each change. OnEnter
 * opens the terrain drawer, and the drawer's selection sets terrainItemDef and cellTypePrefabDef.
 * Each cell hit then goes through several checks. A tap in a locked region pushes
 * UnlockRegionAction. A cell holding a placeable that is not a decoration is refused. Tapping a
 * cell that already has the chosen type clears it. Otherwise the chosen type is applied once both
 * currencies suffice, and each changed cell is recorded per grid. The state pops itself on
 * "end_terrain_edit_event", and OnExit unsubscribes from and closes the drawer.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

using UnityEngine;
using UnityEngine.UI;

using gs.data;
using gs.util;

using Core;

using Kitty.DataModel;
using Kitty.Utils;
using Kitty.Session;
using Kitty.Managers;
using Kitty.GameStates.World.Buildings;

namespace Kitty.GameStates.World.Actions
{
    public class EditTerrainAction: BaseAction
    {
        private Kitty.DataModel.TerrainItemDef terrainItemDef;
        private Kitty.DataModel.CellTypePrefabDef cellTypePrefabDef;
        /// <summary>
        /// Keyed by grid id. Each list holds the cells changed on that grid, with no duplicates.
        /// </summary>
        private Dictionary<string, List<Cell>> modifiedCells = new Dictionary<string, List<Cell>>();
        public EditTerrainAction()
        {
        }

        //====================================
        // Lifecycle functions
        //====================================
        public override void OnEnter()
        {
            base.OnEnter();
            handlesWorldZoom = true;
            handlesWorldDrag = true;
            // Deselects any building so the tap cannot act on a selected building while editing.
            BaseBuilding.Select(null);
            Owner.Container.HideButtons();
            Owner.Container.TerrainDrawer.ItemSelectedEvent += OnTerrainItemSelected;
            Owner.Container.TerrainDrawer.Open();
        }

        protected override bool TryHandleCellSelection(InputManager.InputEventInfo eventInfo, Ray rayFromCamera)
        {
            RaycastHit hitInfo;
            // Only the grid layer is hit. The method returns true, consuming the tap, whether or
            // not the ray hits a grid.
            if (Physics.Raycast(rayFromCamera, out hitInfo, Mathf.Infinity, gridLayerMask))
            {
                var hitObj = hitInfo.transform;
                if (hitObj == null)
                {
                    return false;
                }

                var grid = hitObj.GetComponent<Grid>();
                if (grid == null)
                {
                    return false;
                }

                Cell cell = grid.GetCellAtWorldPosition(hitInfo.point) as Cell;
                if (cell == null)
                {
                    return false;
                }


                string regionId = RegionManager.GetRegionFromCell(cell);
                // Tapping a locked cell starts unlocking its region instead of editing the cell.
                if (!RegionManager.IsRegionUnlocked(regionId))
                {
                    // go unlock action
                    var data = new PropertyContainer();
                    data.Add(UnlockRegionAction.REGION_ID_KEY, regionId);
                    HandleChangeAction(new UnlockRegionAction(), data);
                    return true;
                }

                // Only Decoration Placeables are allowed to be replaced.
                if (cell.HasPlaceable())
                {
                    Placeable hitPlaceable = PlaceableManager.GetPlaceable(cell.PlaceableId);
                    DecorationBuilding decoration = hitPlaceable.Building as DecorationBuilding;
                    bool isReplacableDecoration = decoration != null;

                    if (!isReplacableDecoration)
                    {
                        return true;
                    }
                }

                // The grid's list is created before the currency checks, so a refused purchase can
                // still leave an empty list.
                if (!modifiedCells.ContainsKey(grid.Id))
                    modifiedCells.Add(grid.Id, new List<Cell>());

                // Toggle and clear case: with no selection, or when the cell already has the
                // chosen type, the cell's type is reset to empty without charge. For example,
                // tapping a cell of the selected type clears that cell.
                if (cellTypePrefabDef == null || terrainItemDef == null || cell.CellTypePrefabId == cellTypePrefabDef.Id)
                {
                    cell.UpdateCellTypePrefab(string.Empty);
                    ListUtils.AddUnique(modifiedCells[grid.Id], cell);
                    return true;
                }

                // check if we are converting the floor
                bool isConvertingFloor = !String.IsNullOrEmpty(cellTypePrefabDef.Id) && cellTypePrefabDef.Id != cell.CellTypePrefabId;

                if (isConvertingFloor)
                {
                    var gems = PlayerModel.Instance.CurrencyBalance(Currency.PREMIUM);
                    var coins = PlayerModel.Instance.CurrencyBalance(Currency.SOFT);

                    // Gems are checked before coins and nothing is spent until both pass, so a
                    // shortfall in either leaves both balances untouched. The popup shows the
                    // shortfall: a cost of 10 against a balance of 4 shows 6.
                    if (terrainItemDef.GemCost > gems)
                    {
                        string currency = LocalizationUtils.Get("hard-currency");
                        string messageKey = "hard-currency-required-for-purchase";
                        var replacements = new Dictionary<string, string>()
                        {
                            {"{HARD_CURRENCY_AMOUNT}", (terrainItemDef.GemCost - gems).ToString()},
                            {"{HARD_CURRENCY}", currency}
                        };
                        string message = LocalizationUtils.Get(messageKey, replacements);
                        PopupManager.Queue.Push(PopupManager.VIEW_GENERIC, null, null, 
                                                new PropertyContainer(
                                                    PopupDataKeys.NumButtons, 1,
                                                    PopupDataKeys.TitleText, LocalizationUtils.Get("oh-no"),
                                                    PopupDataKeys.BodyText, message,
                                                    PopupDataKeys.Button1Text, LocalizationUtils.Get("ok")));
                        return true;
                    }

                    if (terrainItemDef.CoinCost > coins)
                    {
                        string currency = LocalizationUtils.Get("soft-currency");
                        string messageKey = "soft-currency-required-for-purchase";
                        var replacements = new Dictionary<string, string>()
                        {
                            {"{SOFT_CURRENCY_AMOUNT}", (terrainItemDef.CoinCost - coins).ToString()},
                            {"{SOFT_CURRENCY}", currency}
                        };
                        string message = LocalizationUtils.Get(messageKey, replacements);
                        PopupManager.Queue.Push(PopupManager.VIEW_GENERIC, null, null, 
                                                new PropertyContainer(
                                                    PopupDataKeys.NumButtons, 1,
                                                    PopupDataKeys.TitleText, LocalizationUtils.Get("oh-no"),
                                                    PopupDataKeys.BodyText, message,
                                                    PopupDataKeys.Button1Text, LocalizationUtils.Get("ok")));
                        return true;
                    }

                    // Only positive costs are consumed, so a free item makes no currency calls.
                    if (terrainItemDef.GemCost > 0)
                    {
                        PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, terrainItemDef.GemCost).Apply();
                    }

                    if (terrainItemDef.CoinCost > 0)
                    {
                        PlayerModel.Instance.CurrencyConsume(Currency.SOFT, terrainItemDef.CoinCost).Apply();
                    }
                }

                ListUtils.AddUnique(modifiedCells[grid.Id], cell);
                // The payment is taken before the cell type is updated.
                cell.UpdateCellTypePrefab(cellTypePrefabDef.Id);
            }
            return true;
        }

        public override void OnStateMachineEvent(string e, PropertyContainer propertyContainer)
        {
            base.OnStateMachineEvent(e, propertyContainer);

            switch(e)
            {
                case "end_terrain_edit_event":
                {
                    // The terrain editor ends by popping itself off the stack.
                    stateMachine.PopState();
                }
                break;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            Owner.Container.TerrainDrawer.ItemSelectedEvent -= OnTerrainItemSelected;
            Owner.Container.TerrainDrawer.Close();
        }

        //====================================
        // Callbacks
        //====================================

        private void OnTerrainItemSelected(TerrainDrawerItem terrainDrawerItem)
        {
            // A null selection keeps the previous choice.
            if (terrainDrawerItem == null)
                return;

            terrainItemDef = terrainDrawerItem.TerrainItemDef;
            cellTypePrefabDef = terrainDrawerItem.CellTypePrefabDef;
        }
    }
}
