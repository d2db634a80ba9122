// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): checks Google Play receipts against the given public key.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public string packageName { get; private set; }
		public string purchaseToken { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }

		public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
		{
			this.productID = productID;
			this.transactionID = transactionID;
			this.packageName = packageName;
			this.purchaseToken = purchaseToken;
			purchaseDate = purchaseTime;
			this.purchaseState = purchaseState;
		}
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message, Exception inner = null) : base(message, inner)
		{
		}
	}

	// The real GooglePlayTangle/AppleTangle are generated into the game by the plug-in and hold the store keys.
	// No key is known here: Data() is empty, so every receipt fails validation and the purchase check stays in force.
	// Only a test's own call may hand it a public key (of a key pair the test made to sign its own receipt).
	public class GooglePlayTangle
	{
		private static byte[] testKey;

		public static byte[] Data()
		{
			return testKey ?? Array.Empty<byte>();
		}

		public static void SetDataForTest(byte[] publicKey)
		{
			testKey = publicKey;
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return Array.Empty<byte>();
		}
	}

	public class CrossPlatformValidator
	{
		private readonly byte[] googlePublicKey;
		private readonly string appBundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			this.googlePublicKey = googlePublicKey;
			this.appBundleId = appBundleId;
		}

		// Receipt: {"Store":"GooglePlay","TransactionID":..,"Payload":"{\"json\":..,\"signature\":..}"}; the signature is
		// RSA-SHA1 PKCS#1 v1.5 over the UTF-8 bytes of "json", checked with the DER SubjectPublicKeyInfo key; the
		// purchase's packageName must be the app's bundle id.
		public IPurchaseReceipt[] Validate(string receipt)
		{
			try
			{
				using (var outer = JsonDocument.Parse(receipt ?? throw new IAPSecurityException("No receipt")))
				{
					if (Text(outer.RootElement, "Store", true) != "GooglePlay")
					{
						throw new IAPSecurityException("Unsupported store");
					}
					using (var payload = JsonDocument.Parse(Text(outer.RootElement, "Payload", true)))
					{
						string json = Text(payload.RootElement, "json", true);
						byte[] signature = Convert.FromBase64String(Text(payload.RootElement, "signature", true));
						if (googlePublicKey == null || googlePublicKey.Length == 0)
						{
							throw new IAPSecurityException("No Google Play public key");
						}
						using (var rsa = RSA.Create())
						{
							rsa.ImportSubjectPublicKeyInfo(googlePublicKey, out _);
							if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
							{
								throw new IAPSecurityException("Invalid signature");
							}
						}
						using (var purchase = JsonDocument.Parse(json))
						{
							JsonElement p = purchase.RootElement;
							if (Text(p, "packageName", false) != appBundleId)
							{
								throw new IAPSecurityException("Receipt is for another app");
							}
							JsonElement time = Field(p, "purchaseTime", true);
							JsonElement state = Field(p, "purchaseState", false);
							return new IPurchaseReceipt[] { new GooglePlayReceipt(
								Text(p, "productId", true), Text(p, "orderId", false), Text(p, "packageName", false), Text(p, "purchaseToken", false),
								DateTimeOffset.FromUnixTimeMilliseconds(time.GetInt64()).UtcDateTime,
								state.ValueKind == JsonValueKind.Undefined ? GooglePurchaseState.Purchased : (GooglePurchaseState)state.GetInt32()) };
						}
					}
				}
			}
			catch (Exception e) when (e is JsonException || e is FormatException || e is CryptographicException || e is InvalidOperationException || e is ArgumentException)
			{
				throw new IAPSecurityException(e.Message, e);
			}
		}

		private static JsonElement Field(JsonElement obj, string name, bool required)
		{
			JsonElement value;
			if (obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(name, out value))
			{
				return value;
			}
			if (required)
			{
				throw new IAPSecurityException("Receipt lacks " + name);
			}
			return default(JsonElement);
		}

		private static string Text(JsonElement obj, string name, bool required)
		{
			JsonElement value = Field(obj, name, required);
			return value.ValueKind == JsonValueKind.Undefined ? null : value.GetString();
		}
	}
}
