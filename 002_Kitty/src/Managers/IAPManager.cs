/*
 * Connects the configured in-app purchase definitions to Unity Purchasing: definitions come from
 * config, are registered with the store, are matched to store products, and are then used to start
 * purchases and grant their rewards. LoadDefs must run before InitializePlatformStore, because
 * only defs already in the map are added to the builder. The store answers through OnInitialized
 * or OnInitializeFailed, which fire the initialization events once and then clear them.
 * TryPurchase keeps the caller's callbacks in shared fields, and ProcessPurchase or
 * OnPurchaseFailed later reads them.
 */
using com.adjust.sdk;
using gs;
using gs.debug;
using gs.log;
using gs.profiling;
using gs.util;
using Kitty.Analytics;
using Kitty.Ads;
using Kitty.Controller;
using Kitty.DataModel;
using Kitty.Tracking;
using Kitty.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Kitty.Managers
{
	/// <summary>
	/// Acts as the store listener passed to UnityPurchasing.Initialize, so the store's callbacks
	/// arrive on this single shared instance.
	/// </summary>
	public class IAPManager : IStoreListener
	{
		// Events
		public event Action InitializationSuccessEvent;
		/// <summary>
		/// Both events are cleared after either one fires, so a handler is invoked at most once and
		/// must be added again before a later InitializePlatformStore call.
		/// </summary>
		public event Action<InitializationFailureReason> InitializationFailureEvent;

		public void InitializePlatformStore()
		{
			// If we have already connected to Purchasing and initialized IAP, ignored.
			if (initializing)
			{
				// While a store initialization is pending, the call returns without firing
				// anything; handlers added in the meantime fire when OnInitialized or
				// OnInitializeFailed runs.
				return;
			}
			else if (initialized)
			{
				// When already initialized, success is reported synchronously and the handlers are
				// dropped right away.
				if (InitializationSuccessEvent != null) InitializationSuccessEvent();
				ClearEvents();
				return;
			}

			logger.Debug("Initializing IAP.");
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (var iapDef in iapDefMap.Values)
			{
				// Only active defs are registered with the store; inactive defs stay in the map
				// but cannot be bought through TryPurchase.
				if(iapDef.Active)
				{
					logger.Debug("Initializing IAP product with bundle id {0}.", iapDef.BundleId);
					builder.AddProduct(iapDef.BundleId, iapDef.ProductType);
				}
			}

			// The handler's callback stores receipt data by transaction id in legacyReceipts.
			IAP.iOSReceiptHandler.Create(OnLegacyReceiptProcessed);
			// Set before the asynchronous call so repeated calls return early until a store
			// callback resets it.
			initializing = true;
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuraiton 
			// and this class' instance. Expect a response either in Kitty.Managers.IAPManager.OnInitialized or in Kitty.Managers.IAPManager.OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}

		public void LoadDefs()
		{
			// Clearing first keeps Dictionary.Add from throwing on keys loaded earlier, and the
			// reset flags mean the store has to be initialized again.
			Dispose();

			Dictionary<string, object> build = gs.data.Data.Get<Dictionary<string, object>>(KittyDataManager.Config, "iap");

			
			// Each key under the "iap" config entry becomes one def, with the key used as its Id.
			foreach (string key in build.Keys)
			{
				iapDefMap.Add(key, new IAPDef(key));
			}
		}

		public void Dispose()
		{
			initializing = false;
			initialized = false;
			iapDefMap.Clear();
		}
		
		public Dictionary<string, List<IAPDef>> GetActiveShopDefinitions()
		{
			// Both tab keys are always present, even when no def qualifies for them.
			var shopDefinitions = new Dictionary<string, List<IAPDef>> {
				{ "all", new List<IAPDef>() },
				{ "popular", new List<IAPDef>() },
			};

			foreach(var iap in iapDefMap.Values)
			{
				// A def must be valid and active in the shop to be listed; one def can appear in
				// both tabs.
				if(!iap.Valid || !iap.ActiveInShop)
				{
					continue;
				}
				// ProcessPurchase tracks this same key after every successful purchase, so a
				// one-time purchase drops out of both tabs once it has been bought.
				if(iap.OneTimePurchase && ActionTracker.GetTrackCount(iap.ActionTrackerKey) > 0)
				{
					continue;
				}

				if(iap.ShowInAllTab)
				{
					shopDefinitions["all"].Add(iap);
				}
				if(iap.ShowInPopularTab)
				{
					shopDefinitions["popular"].Add(iap);
				}
			}

			// Each tab uses its own comparer, so the same def can sit at a different position in
			// each list.
			shopDefinitions["all"].Sort(IAPDef.SortOnAll);
			shopDefinitions["popular"].Sort(IAPDef.SortOnPopular);

			return shopDefinitions;
		}

		public void TryPurchase(string iapDefId, Action<string, CurrencyDeltaContext> purchaseSuccessfulCallback, Action<string, PurchaseFailureReason> purchaseFailedCallback)
		{
            // The three checks below fail synchronously with ProductUnavailable and leave the
            // stored callbacks unchanged.
            IAPDef def = GetIAPDef(iapDefId);

			if (def == null)
			{
				logger.Error("Trying to purchase item that does not exist {0}", iapDefId);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(iapDefId, PurchaseFailureReason.ProductUnavailable);
				}
				return;
			}
			
			if(!def.Active)
			{
				logger.Error("Trying to purchase item that does is not active {0}", iapDefId);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(iapDefId, PurchaseFailureReason.ProductUnavailable);
				}
				return;
			}

			if(!def.Valid)
			{
				logger.Error("Trying to purchase item that does is not valid {0}", iapDefId);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(iapDefId, PurchaseFailureReason.ProductUnavailable);
				}
				return;
			}

			// The callbacks are held in shared fields, so a purchase started before an earlier one
			// completes replaces the earlier caller's callbacks.
			this.purchaseSuccessfulCallback = purchaseSuccessfulCallback;
			this.purchaseFailedCallback = purchaseFailedCallback;

			// def.Product is assigned by UpdateDefsWithStoreData, so this depends on the store
			// having finished initializing; storeController is only set in OnInitialized.
			storeController.InitiatePurchase(def.Product);
		}

		public void TryPurchaseFromSku(string bundleIdentifier, Action<string, CurrencyDeltaContext> purchaseSuccessfulCallback, Action<string, PurchaseFailureReason> purchaseFailedCallback)
		{
			IAPDef def = GetIAPDefByBundleId(bundleIdentifier);

			if (def == null)
			{
				logger.Error("Trying to purchase item by bundle identifier that does not exist {0}", bundleIdentifier);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(bundleIdentifier, PurchaseFailureReason.ProductUnavailable);
				}
				return;
			}

			// After the bundle id has been resolved, callbacks receive the def's Id rather than
			// the bundle id.
			TryPurchase(def.Id, purchaseSuccessfulCallback, purchaseFailedCallback);
		}
		
		public IAPDef GetIAPDef(string iapDefId)
		{
			IAPDef iapDef = null;
			if(iapDefMap.TryGetValue(iapDefId, out iapDef))
			{
				return iapDef;
			}
			return null;
		}

		public IAPDef GetIAPDefByBundleId(string bundleId)
		{
			// Linear scan; if two defs share a bundle id, the first one reached in the map wins.
			foreach(var iapDef in iapDefMap.Values)
			{
				if(iapDef.BundleId == bundleId)
				{
					return iapDef;
				}
			}
			return null;
		}

		// MARK :: Private Methods
		#region Private Methods
		private bool UpdateDefsWithStoreData()
		{
			// With three defs and one matching store product, the count is 1, the method returns
			// true, and the other two defs are logged and left unassigned.
			int defsValidated = 0;
			foreach(var iapDef in iapDefMap.Values)
			{
				// Each def is looked up by its bundle id, since that is the id it was registered
				// under.
				var product = storeController.products.WithID(iapDef.BundleId);
				if(product == null)
				{
					logger.Warn("Missing product data for iap def with id {0}", iapDef.Id);
					continue;
				}

				defsValidated++;
				iapDef.Product = product;
			}
			return defsValidated > 0;
		}

		private void ClearEvents()
		{
			// Drops every subscriber, including ones that were never invoked.
			InitializationSuccessEvent = null;
			InitializationFailureEvent = null;
		}
		#endregion

		// Singleton
		// ===============================
		#region Singleton
		public IAPManager()
		{
		}

		public static IAPManager Instance
		{
			get
			{
				// Created on first access; the public constructor does not register itself here.
				if(instance == null)
				{
					instance = new IAPManager();
				}
				return instance;
			}
		}
		#endregion
		// Members
		// ===============================
		#region Members
		private static gs.log.Logger logger = LoggerFactory.GetLogger<IAPManager>();
		/// <summary>
		/// Sent as the "market_id" value in every MTX analytics payload.
		/// </summary>
		private string AnalyticsMarketId { get { return "GO"; } }
		#endregion
		// Data
		// ===============================
		#region Data
		private const int LEGACY_RECEIPT_DELAY = 10;

		private static IAPManager instance = null;
		/// <summary>
		/// Null until the store reports success in OnInitialized.
		/// </summary>
		private IStoreController storeController = null;
		private bool initialized = false;
		private bool initializing = false;
		private Dictionary<string, IAPDef> iapDefMap = new Dictionary<string, IAPDef>();
		private Action<string, CurrencyDeltaContext> purchaseSuccessfulCallback;
		private Action<string, PurchaseFailureReason> purchaseFailedCallback;
		/// <summary>
		/// Filled by OnLegacyReceiptProcessed and read back, then removed, by TrackIOSMTXData.
		/// </summary>
		private Dictionary<string, string> legacyReceipts = new Dictionary<string, string>();
		#endregion

		// Interface Implementation
		// ================================================================================
		#region IStoreListener
		// On successful initialize
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			logger.Debug("IAP initialized.");

			// Purchasing has succeeded initializing.
			storeController = controller;

			// Save product data
			initialized = UpdateDefsWithStoreData();

			// If we couldn't validate any defs we failed
			if(initialized)
			{
				// initialized is true only if at least one def matched a store product; otherwise
				// the failure path runs below.
				if(InitializationSuccessEvent != null) InitializationSuccessEvent();
				ClearEvents();
			}
			else
			{
				logger.Debug("IAP initialized but no products are available.");
				// Fires the failure event with NoProductsAvailable even though the store itself
				// initialized.
				OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			}

			// No longer initializing.
			initializing = false;
		}

		// On Initialize Failed
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			logger.Error("IAP initialization failed with {0}", error.ToString());

			// Handlers receive the reason and are then cleared together with the success handlers.
			if(InitializationFailureEvent != null) InitializationFailureEvent(error);
			ClearEvents();

			// No longer initializing.
			initializing = false;
		}
		
		// On Process Purchase
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			// Find our purchase using the product and verify that it is active and valid
			IAPDef iapDef = GetIAPDefByBundleId(e.purchasedProduct.definition.id);
			logger.Debug("Processing purchase of IAP bundle {0}", e.purchasedProduct.definition.id);

			// An unknown product still returns Complete, so the store finishes the transaction
			// although nothing is granted.
			if(iapDef == null)
			{
				logger.Error("Trying to purchase item that does not exist {0}. The purchase was successful.", e.purchasedProduct.definition.id);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(e.purchasedProduct.definition.id, PurchaseFailureReason.ProductUnavailable);
				}
				return PurchaseProcessingResult.Complete;
			}
			
			Product info = e.purchasedProduct;
			string transactionId = string.Empty;
			IPurchaseReceipt receipt = null;
			
			try
			{
				// Validate throws IAPSecurityException when the receipt does not check out against
				// the embedded store data and this app's identifier.
				var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
				var result = validator.Validate(e.purchasedProduct.receipt);

				logger.Info("Receipt is valid. Contents:");
				// When the receipt holds several entries, the transaction id and receipt of the
				// last one are kept for MTX tracking.
				foreach (IPurchaseReceipt productReceipt in result)
				{
					logger.Info(productReceipt.productID);
					logger.Info(productReceipt.purchaseDate.ToString());
					logger.Info(productReceipt.transactionID);
					transactionId = productReceipt.transactionID;
					receipt = productReceipt;
				}
			}
			catch (IAPSecurityException exception)
			{
				// An invalid receipt grants nothing and reports SignatureInvalid, yet the
				// transaction is still marked Complete.
				logger.Error("Invalid receipt: {0}", exception.Message);
				if(purchaseFailedCallback != null)
				{
					purchaseFailedCallback(iapDef.Id, PurchaseFailureReason.SignatureInvalid);
				}
				return PurchaseProcessingResult.Complete;
			}
			
			// If we've reached this point there should be no error
			logger.Debug("Successful purchase of IAP bundle {0}", e.purchasedProduct.definition.id);

			// Add  currency rewards to the player model.
			CurrencyDeltaContext deltaContext = PlayerModel.Instance.CurrencyAdd("premium", iapDef.PremiumCurrencyValue, "hard");

			// We should always track bonus items. I'm not sure that we'll ever have a bonus item come with an IAP but it all should be done with the same code.
			if (iapDef.HasBonusItems)
			{
				// Each bonus item is added to the inventory; the analytics hook is attached only
				// when ItemManager knows the item id, otherwise null is passed.
				foreach(KeyValuePair<string, int> itemIdToQty in iapDef.BonusItems)
				{
					AnalyticsTracking itemAcquiredAnalytics = null;
					var itemDef = ItemManager.GetItemDef(itemIdToQty.Key);
					if(itemDef != null)
					{
						itemAcquiredAnalytics = new GameBonusHook(itemDef.Id, itemIdToQty.Value, "Bonus", "Collect", iapDef.Id);
					}

					IDeltaContext addBonusResult = InventoryManager.AddInventoryItem(itemIdToQty.Key, itemIdToQty.Value, itemAcquiredAnalytics);
					if (addBonusResult != null)
					{
						// Bonus deltas are applied immediately, while the currency delta waits for
						// the success callback or the branch below.
						addBonusResult.Apply();
					}
				}
			}

			// Track the purchase of currency.
			PurchaseCurrencyTracking premiumTracking = new PurchaseCurrencyTracking(info.definition.id, info.transactionID, iapDef.PremiumCurrencyValue);
			AnalyticsManager.TrackEvent(premiumTracking);
			// TrackMTX catches its own exceptions, so a malformed receipt in analytics cannot stop
			// the rest of the purchase handling.
			TrackMTX(transactionId, receipt, e.purchasedProduct, iapDef);

			// Whenever possible, it is important to flush on a good stopping spot.
			AnalyticsManager.Flush();

			AdjustEvent iapPurchaseEvent = new AdjustEvent(AdjustEvents.GetAdjustEventToken("adjust_event_sale"));
			Adjust.trackEvent(iapPurchaseEvent);

			// This count is what GetActiveShopDefinitions checks to hide one-time purchases.
			ActionTracker.Track(iapDef.ActionTrackerKey);
			PlayerModel.Instance.OnIAPSuccess();
			// MT-31446 hack record the fact that an IAP was attempted.
			// Should probably do this in a better way
			Core.GlobalEventDispatcher.DispatchEvent("IAP_SUCCEEDED", null);
			// The success callback is handed the unapplied currency delta and is responsible for
			// applying it.
			if(purchaseSuccessfulCallback != null)
			{
				purchaseSuccessfulCallback(iapDef.Id, deltaContext);
			}
			else
			{
				// No caller waits for this purchase (one left pending before a restart), so the
				// currency delta is applied here.
				deltaContext.Apply();
			}

			return PurchaseProcessingResult.Complete;
		}

		private void OnLegacyReceiptProcessed(string transactionID, string receiptData)
		{
			// A later receipt for the same transaction id overwrites the earlier one.
			legacyReceipts[transactionID] = receiptData;
		}

		private void TrackMTX(string transactionID, IPurchaseReceipt receipt, Product purchasedProduct, IAPDef iapDef)
		{
			try
			{
				// Any exception from parsing the receipt JSON or building the payload is logged
				// here instead of propagating into ProcessPurchase.
				TrackAndroidMTXData(transactionID, receipt, purchasedProduct, iapDef);
			}
			catch(Exception e)
			{
				logger.Error($"MTX Tracking threw exception {e} on sku {purchasedProduct.definition.id}");
			}
		}

		private void TrackMTXWithData(Dictionary<string, object> data, string sku)
		{
			try
			{
				GS.Api.Analytics.TrackMTX(sku, data, null);
			}
			catch(Exception e)
			{
				logger.Error("Analytics.TrackMTX threw exception {0} on sku {1}", e, sku);
			}
		}

		private Dictionary<string, object> CollectCommonMTXData(string transactionID, IPurchaseReceipt receipt, Product product, IAPDef iapDef)
		{
			// purchaseTime is 0 when receipt validation produced no receipt entry.
			var now = (receipt == null ? 0L : Core.DateUtils.ToTimestamp(receipt.purchaseDate));
			var data = new Dictionary<string, object>() {
				{ "market_id", AnalyticsMarketId },
				{ "store_transaction_id", product.transactionID },
				{ "price", product.metadata.localizedPrice },
				{ "quantity", 1 },
				{ "purchaseTime", now },
			};
			// The transaction id comes from the product, not from the validated receipt.
			return data;
		}

		private void TrackAndroidMTXData(string transactionID, IPurchaseReceipt receipt, Product product, IAPDef iapDef)
		{
			Dictionary<string, object> data = CollectCommonMTXData (transactionID, receipt, product, iapDef);

			// Unity modifies the "Store" field and arranges the response "Payload" into its own object
			// Unfortunately the response_code field is a JSON object, so we end up with JSON-in-JSON-in-JSON

			var fullReceipt = JsonConvert.DeserializeObject<Dictionary<string, string>>(product.receipt);
			// product.receipt is JSON whose "Payload" value is itself a JSON string, so it is
			// parsed twice; a missing key throws and is caught in TrackMTX.
			var payload = JsonConvert.DeserializeObject<Dictionary<string, string>>(fullReceipt["Payload"]);
			// If the receipt is a cancel receipt then there won't be a signature blob
			data["response_code"] = WWW.EscapeURL(payload.ContainsKey("signature") ? payload["signature"] : "missing_signature");

			var googleReceipt = receipt as GooglePlayReceipt;
			if(googleReceipt != null)
			{
				data["purchaseToken"] = googleReceipt.purchaseToken;
				data["purchaseState"] = googleReceipt.purchaseState.ToString();
				// For Google Play receipts, store_transaction_id is replaced by a JSON string of
				// receipt fields; other receipts keep product.transactionID.
				data["store_transaction_id"] = gs.data.JSON.Stringify(new Dictionary<string, object> () {
					{ "packageName", googleReceipt.packageName },
					{ "productId", googleReceipt.productID },
					{ "purchaseTime", Core.DateUtils.ToTimestampMS (googleReceipt.purchaseDate) },
					{ "purchaseState", (int)googleReceipt.purchaseState },
					{ "purchaseToken", googleReceipt.purchaseToken },
				});
			}

			TrackMTXWithData (data, product.definition.id);
		}

		private void TrackIOSMTXData(string transactionID, IPurchaseReceipt receipt, Product product, IAPDef iapDef)
		{
			Dictionary<string, object> data = CollectCommonMTXData (transactionID, receipt, product, iapDef);
			// Each stored receipt is sent at most once, because it is removed after use.
			if(legacyReceipts.ContainsKey(transactionID))
			{
				data["response_code"] = legacyReceipts[transactionID];
				legacyReceipts.Remove(transactionID);
			}

			TrackMTXWithData (data, product.definition.id);
		}
		
		// On purchase failed.
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			logger.Error("Purchase failed for bundle {0} with {1}", i.definition.id, p.ToString());

			// The callbacks are not cleared here, so they stay set until the next TryPurchase
			// replaces them.
			if(purchaseFailedCallback != null)
			{
				// By default we will call back with the bundle id.
				IAPDef def = GetIAPDefByBundleId(i.definition.id);
				// Falls back to the raw bundle id when no def matches, so callers may receive
				// either kind of id.
				string iapId = def == null ? i.definition.id : def.Id;
				purchaseFailedCallback(iapId, p);
			}
		}
		#endregion
	}

}
