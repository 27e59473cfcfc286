// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that cannot be had here.
// It keeps the products that were configured and answers every purchase unpaid: InitiatePurchase
// reports PaymentDeclined and the validator rejects receipts. Only a test's own call to
// UnityPurchasing.SetStandInPaid(true) makes it answer paid. There is no store, network or key.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
		internal string For(string store, string fallback) { string id; return byStore.TryGetValue(store, out id) ? id : fallback; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		/// <summary>
		/// This is always true, whereas in Unity IAP it depends on what the store reports for the
		/// product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();
		internal void Add(Product p) { all.Add(p); }
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The Google Play id is always chosen, unlike Unity IAP, which picks the id for the
			// store actually in use.
			products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(GooglePlay.Name, id), type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static bool paid;
		static int transactions;

		/// <summary>For tests only: make the stand-in store answer purchases as paid.</summary>
		public static void SetStandInPaid(bool value) { paid = value; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// OnInitialized is called synchronously inside this call and OnInitializeFailed is
			// never called. Unity IAP answers asynchronously, after contacting the store.
			Controller c = new Controller(listener);
			foreach (ProductDefinition d in builder.products) c.products.Add(new Product(d));
			listener.OnInitialized(c, new Extensions());
		}

		sealed class Controller : IStoreController
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }
			public Controller(IStoreListener listener) { this.listener = listener; products = new ProductCollection(); }
			public void InitiatePurchase(Product product)
			{
				if (!paid)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = product.definition.storeSpecificId + "|standin-" + (++transactions);
				// The returned result is ignored. Unity IAP would keep a Pending purchase open
				// until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}

		sealed class Extensions : IExtensionProvider, IAppleExtensions
		{
			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
			/// <summary>
			/// This always reports failure at once, as if no restore succeeded.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(false); }
			/// <summary>
			/// The callback is dropped, so no deferred purchase is ever reported.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension { }
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class CrossPlatformValidator
	{
		/// <summary>
		/// Every argument is ignored, so the keys play no part in validation.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			// Only the stub's own receipt form "storeId|standin-N" passes this check. Real Unity
			// IAP receipts are JSON, so they are always rejected here.
			if (!UnityPurchasing.paid || unityIAPReceipt == null || unityIAPReceipt.IndexOf('|') < 0)
				throw new IAPSecurityException("The stand-in store answers unpaid");
			string[] parts = unityIAPReceipt.Split('|');
			return new IPurchaseReceipt[] { new Receipt(parts[0], parts[1]) };
		}

		sealed class Receipt : IPurchaseReceipt
		{
			public string productID { get; private set; }
			public DateTime purchaseDate { get; private set; }
			public string transactionID { get; private set; }
			public Receipt(string product, string transaction) { productID = product; transactionID = transaction; purchaseDate = DateTime.Now; }
		}
	}

	/// <summary>Stands in for Unity IAP's generated Google Play key file: it holds no key.</summary>
	public static class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	/// <summary>Stands in for Unity IAP's generated Apple root certificate file: it holds no key.</summary>
	public static class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
