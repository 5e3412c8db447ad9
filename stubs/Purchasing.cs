// Stand-in for the billing kit (UnityEngine.Purchasing): a store that lists the products, answers every purchase unpaid and restores nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add (string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator () { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
	}

	public class ProductCollection
	{
		public Product[] all;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IAppleExtensions
	{
		void RegisterPurchaseDeferredListener (Action<Product> callback);
		void RestoreTransactions (Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> ();
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode;
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance (StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct (string id, ProductType type, IDs storeIDs)
		{
			// The store IDs are ignored and every product gets the same fixed price string, where
			// the real kit reads prices from the store.
			products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, metadata = new ProductMetadata { localizedPriceString = "$0.99" } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static Store store;

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
			// The listener hears of success before Initialize returns, while the real kit reports
			// it later, after asking the store.
			listener.OnInitialized(store, store);
		}

		// Only a test's own call pays: the product is bought and ProcessPurchase runs.
		public static void PayForTest (string productId)
		{
			store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = store.products.all.First(p => p.definition.id == productId) });
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }

			// The answer comes in the next frame, and it is always unpaid.
			public void InitiatePurchase (Product product)
			{
				Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}
			public T GetExtension<T> () { return (T)(object)this; }
			/// <summary>
			/// The callback is dropped, so no deferred purchase is ever reported, unlike the real
			/// Apple extension.
			/// </summary>
			public void RegisterPurchaseDeferredListener (Action<Product> callback) { }
			public void RestoreTransactions (Action<bool> callback)
			{
				Debug.Log("Store: restore asked, nothing to restore");
				callback(true);
			}
		}
	}
}
