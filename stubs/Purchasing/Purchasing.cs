// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers on a later frame and declines every purchase unless a test armed one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseFailureReason { ProductUnavailable, SignatureInvalid, UserCancelled }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseProcessingResult { Complete }

	/// <summary>
	/// This interface has no members here, while Unity IAP's version hands out store-specific
	/// extensions through GetExtension.
	/// </summary>
	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; set; }
		public string localizedPriceString { get; set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> all;

		internal ProductCollection(List<Product> all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is ignored and only the id is kept, whereas Unity IAP's
		/// ProductDefinition also records the type.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!products.Exists(p => p.id == id))
			{
				products.Add(new ProductDefinition(id));
			}
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// The store knows every product the builder lists; the answer comes on a later frame.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.products.ConvertAll(d => new Product(d));
			foreach (Product product in products)
			{
				decimal price;
				StoreStandIn.prices.TryGetValue(product.definition.id, out price);
				product.metadata.localizedPrice = price;
				// The string always has a dollar sign and two decimals, whatever the price or
				// locale, whereas a real store formats it in the player's own currency.
				product.metadata.localizedPriceString = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
			}
			StoreTicker.Later(() =>
			{
				if (products.Count == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				}
				else
				{
					listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
				}
			});
		}
	}

	// Test hook: the store declines every purchase; a test's own call lets exactly the next one succeed
	// with the receipt text the test supplies (nothing here builds or signs a receipt).
	public static class StoreStandIn
	{
		internal static string armedReceipt;
		internal static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();

		public static void AllowNextPurchase(string receiptJson)
		{
			armedReceipt = receiptJson;
		}

		// The price the store gives a product at set-up (none: 0).
		public static void SetPrice(string productId, decimal price)
		{
			prices[productId] = price;
		}
	}

	internal class ExtensionProvider : IExtensionProvider
	{
	}

	internal class StoreController : IStoreController
	{
		private static int transactionCount;
		private readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal StoreController(IStoreListener listener, List<Product> all)
		{
			this.listener = listener;
			products = new ProductCollection(all);
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null)
			{
				return;
			}
			string receipt = StoreStandIn.armedReceipt;
			StoreStandIn.armedReceipt = null;
			StoreTicker.Later(() =>
			{
				if (receipt == null)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}
				product.receipt = receipt;
				product.transactionID = TransactionIdOf(receipt) ?? "standin-transaction-" + (++transactionCount);
				// The returned result is not read. This stub's PurchaseProcessingResult has only
				// Complete, while Unity IAP also offers Pending, which keeps the transaction open
				// until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		// The receipt's own "TransactionID" when it has one, as the real store fills both from one purchase.
		private static string TransactionIdOf(string receipt)
		{
			try
			{
				using (var doc = JsonDocument.Parse(receipt))
				{
					JsonElement id;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("TransactionID", out id) && id.ValueKind == JsonValueKind.String)
					{
						return id.GetString();
					}
				}
			}
			catch (JsonException)
			{
			}
			return null;
		}
	}

	// Hidden helper object whose coroutines deliver the store's answers one frame later.
	internal class StoreTicker : MonoBehaviour
	{
		private static StoreTicker instance;

		internal static void Later(Action answer)
		{
			if (instance == null)
			{
				instance = new GameObject("UnityPurchasing").AddComponent<StoreTicker>();
			}
			instance.StartCoroutine(AfterFrame(answer));
		}

		private static IEnumerator AfterFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}
}
