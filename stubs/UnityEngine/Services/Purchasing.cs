// Stands in for Unity IAP (UnityEngine.Purchasing, .Security): the store initialises with the configured products, every purchase answers unpaid; only a test's call to UnityPurchasing.TestOnlyPurchasePaid sets one paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum AndroidStore { GooglePlay }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
		public bool enabled { get { return true; } }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public string localizedPriceString { get { return localizedPrice.ToString(); } }
		/// <summary>
		/// Every price reads 0 here, and the title is the product id, whereas Unity fills these
		/// from the store.
		/// </summary>
		public decimal localizedPrice { get { return 0m; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_storeIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) { foreach (string store in stores) m_storeIds[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_storeIds.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The storeIDs argument is ignored, so the store-specific id is always the product id,
			// whereas Unity takes it from storeIDs for the active store.
			m_products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static StandInStore s_store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			s_store = new StandInStore(listener, builder.m_products.Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedTitle = d.id } }).ToArray());
			// The listener is told before Initialize returns, whereas Unity reports initialisation
			// later, asynchronously.
			listener.OnInitialized(s_store, s_store);
		}

		// Test hook, the only way a purchase becomes paid: hands the product with this receipt to the listener's ProcessPurchase.
		public static PurchaseProcessingResult TestOnlyPurchasePaid(string productId, string receipt)
		{
			Product product = s_store.products.WithID(productId);
			product.receipt = receipt;
			return s_store.m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal readonly IStoreListener m_listener;

			public StandInStore(IStoreListener listener, Product[] products)
			{
				m_listener = listener;
				this.products = new ProductCollection { all = products };
			}

			public ProductCollection products { get; }

			public void InitiatePurchase(Product product)
			{
				Debug.Log("Purchase not paid: " + product.definition.id);
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public void ConfirmPendingPurchase(Product product) { Debug.Log("Purchase confirmed: " + product.definition.id); }
			public T GetExtension<T>() { return (T)(object)this; }
			/// <summary>
			/// This reports success at once and restores nothing.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(true); }
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
	}
}
