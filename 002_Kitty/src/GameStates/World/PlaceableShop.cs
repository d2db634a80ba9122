using System;
using System.Collections.Generic;
using Core;
using Kitty.DataModel;
using Kitty.Events;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The shop of placeables: one tab per shop category, and the items of the shown category.
	/// An available item tapped is reported through ShopItemSelectedEvent.
	/// </summary>
	public class PlaceableShop : MonoBehaviour
	{
		[SerializeField] private PlaceableShopTab tabTemplate;
		[SerializeField] private UIGrid tabGrid;
		[SerializeField] private PlaceableShopItem itemTemplate;
		[SerializeField] private UIGrid itemGrid;

		public event Action<PlaceableShopItem> ShopItemSelectedEvent;

		private List<PlaceableShopTab> tabs = new List<PlaceableShopTab>();
		private List<PlaceableShopItem> items = new List<PlaceableShopItem>();

		public void Init(PropertyContainer data)
		{
			tabTemplate.gameObject.SetActive(false);
			itemTemplate.gameObject.SetActive(false);
			foreach (ShopCategoryDef categoryDef in ShopManager.Categories)
			{
				PlaceableShopTab tab = AddCopy(tabTemplate.gameObject, tabGrid).GetComponent<PlaceableShopTab>();
				tab.Init(categoryDef);
				tabs.Add(tab);
			}
			tabGrid.Reposition();
			if (ShopManager.Categories.Count > 0)
			{
				ShowCategory(ShopManager.Categories[0].Id);
			}
			Unhide(data);
		}

		public void Unhide(PropertyContainer data)
		{
			gameObject.SetActive(true);
			foreach (PlaceableShopItem item in items)
			{
				item.Refresh(true);
			}
			foreach (PlaceableShopTab tab in tabs)
			{
				tab.UpdateView();
			}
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
			ClearItems();
			foreach (PlaceableShopTab tab in tabs)
			{
				tab.Dispose();
			}
			tabs.Clear();
		}

		private void ShowCategory(string categoryId)
		{
			ClearItems();
			foreach (ShopItemDef shopItemDef in ShopManager.GetShopItemDefsByCategory(categoryId))
			{
				PlaceableShopItem item = AddCopy(itemTemplate.gameObject, itemGrid).GetComponent<PlaceableShopItem>();
				item.Init(new ShopItemVO(shopItemDef));
				item.UnlockedItemClickedEvent += OnShopItemClicked;
				items.Add(item);
			}
			itemGrid.Reposition();
		}

		private void ClearItems()
		{
			foreach (PlaceableShopItem item in items)
			{
				item.UnlockedItemClickedEvent -= OnShopItemClicked;
				item.Dispose();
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
	}
}
