using System.Collections.Generic;
using Core;
using Core.AssetManager;
using gs.data;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.DataModel.Buildings;
using Kitty.Events;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Opens the placeable shop. An item tapped there (placed at the screen centre) or dragged out of it (placed
	/// where it is dropped on a grid) closes the shop, and the new placeable is edited with the edit panel: a tap
	/// on a grid moves it, rotate turns it, store puts it in the inventory, confirm places it on a free cell (one
	/// owned without limit stays to place another, until the repeatable panel's done button ends the action).
	/// Both charge the shop price unless one is taken from storage. Cancel and the back key drop it and end the action.
	/// Given a placed building (PLACED_BUILDING_KEY) it edits that one instead, with no shop: a tap or a drag moves it,
	/// confirm keeps its new cell and orientation, store takes it off the world, cancel puts it back where it stood.
	/// </summary>
	public class AddPlaceableAction : BaseAction
	{
		public const string PLACED_BUILDING_KEY = "placed_building";

		private BaseBuilding placed;
		private ShopItemVO shopItemVO;
		private Placeable placeable;
		private PlaceableUtils.Orientation orientation = PlaceableUtils.DEFAULT_ORIENTATION;
		private bool validPosition;

		public override void OnEnter()
		{
			base.OnEnter();
			BaseBuilding.Select(null);
			Owner.Container.HideButtons();
			object building;
			if (stateData != null && stateData.TryGetValue(PLACED_BUILDING_KEY, out building))
			{
				placed = (BaseBuilding)building;
				placeable = PlaceableManager.GetPlaceable(placed.Model.Id);
				orientation = Data.Opt(Buildings, placed.Model.Id + ".orientation", PlaceableUtils.DEFAULT_ORIENTATION);
				MoveTo(placeable.transform.localPosition);
				return;
			}
			Owner.Container.ShowPlaceableShop(stateData);
			Owner.Container.PlaceableShop.ShopItemSelectedEvent += OnShopItemSelected;
			Owner.Container.PlaceableShop.ShopItemDroppedEvent += OnShopItemDropped;
		}

		public override void OnExit()
		{
			if (placed != null)
			{
				// The building stands as the state holds it: moved once confirmed, gone once stored, else where it stood.
				BuildingManager.LoadView(WorldManager.CurrentWorld);
			}
			else
			{
				Owner.Container.PlaceableShop.ShopItemSelectedEvent -= OnShopItemSelected;
				Owner.Container.PlaceableShop.ShopItemDroppedEvent -= OnShopItemDropped;
				if (placeable == null)
				{
					Owner.Container.ClosePlaceableShop();
				}
				else
				{
					Object.Destroy(placeable.gameObject);
				}
			}
			Owner.Container.HideEditPlaceablePanel();
			Owner.Container.HideEditRepeatableBuildingUI();
			base.OnExit();
		}

		public override void OnStateMachineEvent(string e, PropertyContainer data)
		{
			switch (e)
			{
				case WorldState.ROTATE_PLACEABLE_EVENT:
					if (placeable != null)
					{
						orientation = (PlaceableUtils.Orientation)(((int)orientation + 1) % 4);
						placeable.transform.localRotation = Quaternion.Euler(0f, 90f * (int)orientation, 0f);
					}
					break;
				case WorldState.STORE_PLACEABLE_EVENT:
					if (placed != null)
					{
						CellAt(StoodAt()).PlaceableId = null;
						Data.Del(Buildings, placed.Model.Id);
						Complete();
					}
					else if (placeable != null && TryAcquire())
					{
						Complete();
					}
					break;
				case WorldState.CONFIRM_PLACEABLE_EDIT_EVENT:
					if (placed != null && validPosition)
					{
						Vector3 cell = placeable.transform.localPosition;
						CellAt(StoodAt()).PlaceableId = null;
						CellAt(cell).PlaceableId = placed.Model.Id;
						Data.Set(Buildings, placed.Model.Id + ".x", cell.x);
						Data.Set(Buildings, placed.Model.Id + ".z", cell.z);
						Data.Set(Buildings, placed.Model.Id + ".orientation", orientation.ToString());
						Complete();
					}
					else if (placeable != null && validPosition && TryAcquire())
					{
						AddToWorld();
						if (shopItemVO.CanOwnInfinite)
						{
							// The placeable stays for another of it, until the repeatable panel is done.
							Owner.Container.ShowEditRepeatableBuildingUI(Complete, shopItemVO.BuildingDef);
							MoveTo(placeable.transform.localPosition);
						}
						else
						{
							Complete();
						}
					}
					break;
				case WorldState.CANCEL_PLACEABLE_EDIT_EVENT:
					if (placeable != null && placed == null)
					{
						GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_ITEM_CANCELED, null);
					}
					Complete();
					break;
			}
		}

		public override bool HandleBackButton()
		{
			Complete();
			return true;
		}

		/// <summary>
		/// A drag carries the placeable along, as taps on the cells it crosses would.
		/// </summary>
		public override void OnInputEvent(InputEvents inputEvent, InputManager.InputEventInfo eventInfo)
		{
			base.OnInputEvent(inputEvent == InputEvents.MouseScroll ? inputEvent : InputEvents.Tap, eventInfo);
		}

		/// <summary>
		/// While editing, a tap on a grid moves the placeable there.
		/// </summary>
		protected override bool TryHandleCellSelection(InputManager.InputEventInfo eventInfo, Ray rayFromCamera)
		{
			Vector3 cell;
			if (placeable == null || !TryGetCell(rayFromCamera, out cell))
			{
				return false;
			}
			MoveTo(cell);
			return true;
		}

		private void OnShopItemSelected(PlaceableShopItem item)
		{
			BeginPlacing(item, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
		}

		private void OnShopItemDropped(PlaceableShopItem item, Vector2 screenPoint)
		{
			if (BeginPlacing(item, screenPoint))
			{
				GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_ITEM_DRAGGED_IN_WORLD, null);
			}
		}

		/// <summary>
		/// False when the point is off the grids (or the item not available): the shop stays open.
		/// </summary>
		private bool BeginPlacing(PlaceableShopItem item, Vector2 screenPoint)
		{
			Vector3 cell;
			if (!item.ShopItemVO.Available || !TryGetCell(WorldCamera.ActiveInstance.Camera.ScreenPointToRay(screenPoint), out cell))
			{
				GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_ITEM_CANCELED, null);
				return false;
			}
			shopItemVO = item.ShopItemVO;
			Owner.Container.ClosePlaceableShop(true, null);
			placeable = AssetManager.Instance.Instantiate<GameObject>(shopItemVO.PlaceableDef.AssetId).GetComponent<Placeable>();
			placeable.transform.SetParent(WorldManager.CurrentWorld.transform, false);
			MoveTo(cell);
			return true;
		}

		/// <summary>
		/// The cell of a grid that the ray hits: its centre, world-local, at whole x and z plus a half.
		/// </summary>
		private bool TryGetCell(Ray ray, out Vector3 cell)
		{
			RaycastHit hit;
			cell = Vector3.zero;
			if (!Physics.Raycast(ray, out hit, Mathf.Infinity, gridLayerMask))
			{
				return false;
			}
			Grid grid = hit.transform.GetComponent<Grid>();
			if (grid == null || grid.GetCellAtWorldPosition(hit.point) == null)
			{
				return false;
			}
			Vector3 local = WorldManager.CurrentWorld.transform.InverseTransformPoint(hit.point);
			cell = new Vector3(Mathf.FloorToInt(local.x) + 0.5f, 0f, Mathf.FloorToInt(local.z) + 0.5f);
			return true;
		}

		/// <summary>
		/// The position is valid on a cell of an unlocked region that holds no placeable (but the edited building itself).
		/// </summary>
		private void MoveTo(Vector3 cell)
		{
			placeable.transform.localPosition = cell;
			Cell at = CellAt(cell);
			validPosition = at != null && RegionManager.IsRegionUnlocked(RegionManager.GetRegionFromCell(at))
				&& (!at.HasPlaceable() || placed != null && at.PlaceableId == placed.Model.Id);
			Owner.Container.ShowEditPlaceablePanel(placeable.transform, validPosition);
		}

		/// <summary>
		/// The cell of the world's grids under a point of the world, or null.
		/// </summary>
		private static Cell CellAt(Vector3 position)
		{
			foreach (Grid grid in WorldManager.CurrentWorld.GetComponentsInChildren<Grid>())
			{
				Cell cell = grid.GetCellAtWorldPosition(WorldManager.CurrentWorld.transform.TransformPoint(position)) as Cell;
				if (cell != null)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>Where the edited building stands in the state.</summary>
		private Vector3 StoodAt()
		{
			return new Vector3(Data.Opt(Buildings, placed.Model.Id + ".x", 0f), 0f, Data.Opt(Buildings, placed.Model.Id + ".z", 0f));
		}

		/// <summary>
		/// One taken from storage is free. Otherwise the shown price is charged, coins first, else gems (nothing
		/// for an item unlocked by purchase): false when the player can't pay. A bought one counts as purchased
		/// and goes to the inventory.
		/// </summary>
		private bool TryAcquire()
		{
			if (shopItemVO.TotalStoredNotPlaced > 0)
			{
				return true;
			}
			ShopItemDef def = shopItemVO.ShopItemDef;
			int coins = def.PurchaseToUnlock ? 0 : ShopManager.GetModifiedCost(def.CoinCost, def);
			int gems = def.PurchaseToUnlock ? 0 : ShopManager.GetModifiedCost(def.PremiumCurrencyCost, def);
			string buildingId = shopItemVO.BuildingDef.Id;
			if (!UIUtil.TrySpendResources(coins, gems, null, UIUtil.MissingResourceIntention.BUY_MISSING, def.Category, "Purchase", buildingId, null, null))
			{
				return false;
			}
			if (coins > 0)
			{
				PlayerModel.Instance.CurrencyConsume(Currency.SOFT, coins, new PurchaseShopItemTracking(buildingId, 1, "Coins", coins, def.Category)).Apply();
			}
			else if (gems > 0)
			{
				PlayerModel.Instance.CurrencyConsume(Currency.PREMIUM, gems, new PurchaseShopItemTracking(buildingId, 1, "Gems", gems, def.Category)).Apply();
			}
			shopItemVO.Purchased = true;
			InventoryManager.AddLootInventoryItem(buildingId, 1, def.Category, "Purchase", def.Id).Apply();
			return true;
		}

		/// <summary>
		/// Adds the building to the world state, under a new id, where the placeable stands; one with a build time
		/// starts under construction. The world's buildings are then built again from the state.
		/// </summary>
		private void AddToWorld()
		{
			BuildingDef buildingDef = shopItemVO.BuildingDef;
			string id;
			for (int i = 1; Buildings.ContainsKey(id = buildingDef.Id + "-" + i); i++)
			{
			}
			Vector3 cell = placeable.transform.localPosition;
			Dictionary<string, object> building = Data.Obj("defid", buildingDef.Id, "x", cell.x, "z", cell.z, "orientation", orientation.ToString());
			if (buildingDef.BuildTimeRequirement > 0)
			{
				building["state"] = BaseBuildingModel.BuildingStates.Constructing.ToString();
			}
			Data.Set(KittyDataManager.State, "world.buildings." + id, building);
			CellAt(cell).PlaceableId = id;
			BuildingManager.LoadView(WorldManager.CurrentWorld);
		}

		private static IDictionary<string, object> Buildings
		{
			get { return Data.Opt(KittyDataManager.State, "world.buildings", new Dictionary<string, object>()); }
		}
	}
}
