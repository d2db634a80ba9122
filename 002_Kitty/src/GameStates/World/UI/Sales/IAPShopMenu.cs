using System;
using System.Collections.Generic;
using Core.AssetManager;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// The premium-currency shop: sets up the store, lists IAPManager.GetActiveShopDefinitions of the
	/// chosen tab ("all" or "popular"), buys through TryPurchase and applies the gems it returns.
	/// </summary>
	public class IAPShopMenu : BaseMenu
	{
		public const string ASSET_ID = "IAPShop";

		[SerializeField] private UIGrid grid;

		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<IAPShopMenu>();

		private readonly List<IAPShopItem> items = new List<IAPShopItem>();
		private string tab = "all";

		public static void Show(Action onClosed)
		{
			WorldViewerUI.Instance.LoadAndShow<IAPShopMenu>(ASSET_ID, (menu, close) => menu.Init(close), loaded =>
			{
				if (loaded && onClosed != null)
				{
					onClosed();
				}
			});
		}

		/// <summary>
		/// The list appears once the store is set up; a store that cannot be set up closes the shop.
		/// </summary>
		public override void Show()
		{
			base.Show();
			WorldViewerUI.Instance.ShowLoadingPanel();
			IAPManager.Instance.InitializationSuccessEvent += OnStoreReady;
			IAPManager.Instance.InitializationFailureEvent += OnStoreFailed;
			IAPManager.Instance.InitializePlatformStore();
		}

		/// <summary>A tab button ("all" or "popular").</summary>
		public void ShowTab(string tabId)
		{
			tab = tabId;
			foreach (IAPShopItem item in items)
			{
				Destroy(item.gameObject);
			}
			items.Clear();
			foreach (IAPDef def in IAPManager.Instance.GetActiveShopDefinitions()[tab])
			{
				IAPShopItem item = AssetManager.Instance.Instantiate<GameObject>(IAPShopItem.ASSET_ID).GetComponent<IAPShopItem>();
				item.transform.SetParent(grid.transform, false);
				item.Init(def, this);
				items.Add(item);
			}
			grid.Reposition();
		}

		public override void Hide(bool immediate = false)
		{
			IAPManager.Instance.InitializationSuccessEvent -= OnStoreReady;
			IAPManager.Instance.InitializationFailureEvent -= OnStoreFailed;
			base.Hide(immediate);
		}

		public void Purchase(string iapDefId)
		{
			WorldViewerUI.Instance.ShowLoadingPanel();
			IAPManager.Instance.TryPurchase(iapDefId, OnPurchaseSucceeded, OnPurchaseFailed);
		}

		private void OnStoreReady()
		{
			WorldViewerUI.Instance.HideLoadingPanel();
			ShowTab(tab);
		}

		private void OnStoreFailed(InitializationFailureReason reason)
		{
			WorldViewerUI.Instance.HideLoadingPanel();
			Hide();
			IAPConfirmationMenu.Show(new IAPConfirmationMenu.InitializationVO(reason));
		}

		private void OnPurchaseSucceeded(string iapDefId, CurrencyDeltaContext delta)
		{
			WorldViewerUI.Instance.HideLoadingPanel();
			delta.Apply();
			// A one-time purchase leaves the list once bought.
			ShowTab(tab);
		}

		private void OnPurchaseFailed(string iapDefId, PurchaseFailureReason reason)
		{
			WorldViewerUI.Instance.HideLoadingPanel();
			logger.Info("Purchase of {0} failed: {1}", iapDefId, reason);
		}
	}
}
