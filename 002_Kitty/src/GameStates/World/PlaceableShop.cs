/*
 * Builds the placeables shop once in Init: one tab per shop category, wired to ShowCategory, plus
 * the first category's items. ShowCategory replaces the item rows with fresh copies of the item
 * template each time a tab is pressed. tabs and tabCategoryIds are parallel lists, so index i of
 * one always matches index i of the other. Clicks and drags of the rows are forwarded to this
 * class's events, and Dispose drops the currency subscription taken in Init.
 */
using System;
using System.Collections.Generic;
using Core;
using Kitty.DataModel;
using Kitty.Events;
using Kitty.Managers;
using Kitty.NGUI;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The shop of placeables: one tab per shop category (its button shows that category), and the items
	/// of the shown category. An available item tapped is reported through ShopItemSelectedEvent, an item's
	/// drag copy released through ShopItemDroppedEvent with the screen point of the touch.
	/// </summary>
	public class PlaceableShop : MonoBehaviour
	{
		[SerializeField] private PlaceableShopTab tabTemplate;
		[SerializeField] private UIGrid tabGrid;
		[SerializeField] private PlaceableShopItem itemTemplate;
		[SerializeField] private UIGrid itemGrid;
		[SerializeField] private UIButton closeButton;

		public event Action<PlaceableShopItem> ShopItemSelectedEvent;
		public event Action<PlaceableShopItem, Vector2> ShopItemDroppedEvent;

		/// <summary>
		/// Filled together in Init and cleared together in Dispose so the indexes stay aligned.
		/// </summary>
		private List<PlaceableShopTab> tabs = new List<PlaceableShopTab>();
		private List<string> tabCategoryIds = new List<string>();
		private List<PlaceableShopItem> items = new List<PlaceableShopItem>();
		/// <summary>
		/// Set when a drag starts and read once when that drag's copy is released.
		/// </summary>
		private PlaceableShopItem draggedItem;

		public void Init(PropertyContainer data)
		{
			// The templates stay hidden; only their active copies are shown in the grids.
			tabTemplate.gameObject.SetActive(false);
			itemTemplate.gameObject.SetActive(false);
			foreach (ShopCategoryDef categoryDef in ShopManager.Categories)
			{
				PlaceableShopTab tab = AddCopy(tabTemplate.gameObject, tabGrid).GetComponent<PlaceableShopTab>();
				tab.Init(categoryDef);
				// Copied into a local so each tab's click handler keeps its own category id.
				string categoryId = categoryDef.Id;
				EventDelegate.Set(tab.GetComponent<UIButton>().onClick, () => ShowCategory(categoryId));
				tabs.Add(tab);
				tabCategoryIds.Add(categoryId);
			}
			tabGrid.Reposition();
			// The close button cancels the placing, which closes the shop.
			EventDelegate.Set(closeButton.onClick, WorldUI.Instance.OnCancelPlaceableEdit);
			// A purchase to unlock changes the item's state.
			PlayerModel.Instance.CurrencyChangedEvent += OnCurrencyChanged;
			// With no categories nothing is listed and no tab is toggled on.
			if (tabs.Count > 0)
			{
				ShowCategory(tabCategoryIds[0]);
			}
			Unhide(data);
		}

		public void Unhide(PropertyContainer data)
		{
			gameObject.SetActive(true);
			// Refreshing on every show catches up with currency changes made while the shop was
			// hidden, since OnCurrencyChanged skips those.
			Refresh();
			GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_OPENED, null);
		}

		public void Close(bool shopItemSelected, Action onCloseComplete)
		{
			Hide();
			GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_CLOSED, null);
			if (onCloseComplete != null)
			{
				onCloseComplete();
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public PlaceableShopItem GetShopItemById(string shopItemId)
		{
			return items.Find(item => item.ShopItemVO.ShopItemDef.Id == shopItemId);
		}

		public void Dispose()
		{
			PlayerModel.Instance.CurrencyChangedEvent -= OnCurrencyChanged;
			ClearItems();
			foreach (PlaceableShopTab tab in tabs)
			{
				tab.Dispose();
			}
			tabs.Clear();
			tabCategoryIds.Clear();
		}

		/// <summary>
		/// Switches the tabs' toggles so only the category's tab is on, and lists its items.
		/// </summary>
		private void ShowCategory(string categoryId)
		{
			ClearItems();
			for (int i = 0; i < tabs.Count; i++)
			{
				// Exactly one tab, the one whose id matches, ends up toggled on; an unknown id
				// turns all of them off.
				tabs[i].GetComponentInChildren<UIToggle>().value = tabCategoryIds[i] == categoryId;
				tabs[i].UpdateView();
			}
			foreach (ShopItemDef shopItemDef in ShopManager.GetShopItemDefsByCategory(categoryId))
			{
				PlaceableShopItem item = AddCopy(itemTemplate.gameObject, itemGrid).GetComponent<PlaceableShopItem>();
				item.Init(new ShopItemVO(shopItemDef));
				item.UnlockedItemClickedEvent += OnShopItemClicked;
				// The lambda captures this row so the drag handler knows which item the copy came
				// from.
				item.DragDropItem.DragDropStartedEvent += copy => OnItemDragStarted(item, copy);
				items.Add(item);
			}
			itemGrid.Reposition();
		}

		private void Refresh()
		{
			foreach (PlaceableShopItem item in items)
			{
				item.Refresh(true);
			}
			foreach (PlaceableShopTab tab in tabs)
			{
				tab.UpdateView();
			}
		}

		private void ClearItems()
		{
			foreach (PlaceableShopItem item in items)
			{
				item.UnlockedItemClickedEvent -= OnShopItemClicked;
				item.Dispose();
				// Destroy is deferred: unparented, the old items are not laid out with the new ones.
				item.transform.SetParent(null);
				Destroy(item.gameObject);
			}
			items.Clear();
		}

		private GameObject AddCopy(GameObject template, UIGrid grid)
		{
			GameObject copy = Instantiate(template);
			copy.transform.SetParent(grid.transform, false);
			copy.SetActive(true);
			return copy;
		}

		private void OnShopItemClicked(PlaceableShopItem item)
		{
			if (ShopItemSelectedEvent != null)
			{
				ShopItemSelectedEvent(item);
			}
		}

		private void OnItemDragStarted(PlaceableShopItem item, GameObject copy)
		{
			draggedItem = item;
			// The release handler is attached to the dragged copy, not the row, so each new copy
			// gets it anew.
			copy.GetComponent<SGNUIDragDropItem>().DragDropReleasedEvent += OnItemDragReleased;
			GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_ITEM_DRAG_STARTED, null);
		}

		private void OnItemDragReleased(GameObject copy)
		{
			PlaceableShopItem item = draggedItem;
			draggedItem = null;
			item.DragDropItem.StopDragging(copy);
			GlobalEventDispatcher.DispatchEvent(EventTypes.PLACEABLE_SHOP_ITEM_DRAG_RELEASED, null);
			if (ShopItemDroppedEvent != null)
			{
				// The drop point is NGUI's current touch position in screen space.
				ShopItemDroppedEvent(item, UICamera.currentTouch.pos);
			}
		}

		private void OnCurrencyChanged(CurrencyDeltaContext context)
		{
			// Hidden shops skip the work; Unhide refreshes on the next show.
			if (gameObject.activeSelf)
			{
				Refresh();
			}
		}
	}
}
