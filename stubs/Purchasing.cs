// Stand-in for Unity IAP (UnityEngine.Purchasing, the classic IStoreListener API): only what the game's
// IAP_Manager calls, written from those calls. The store answers at once and unpaid: initialisation
// succeeds (prices from a small table) unless StandInStore.available is false, and every purchase is
// declined unless a test itself sets StandInStore.paysPurchases.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The stand-in's own switches (no such class in Unity IAP).
	/// </summary>
	public static class StandInStore
	{
		/// <summary>False: initialisation fails with PurchasingUnavailable.</summary>
		public static bool available = true;
		/// <summary>True: purchases go through to ProcessPurchase. Only a test sets it.</summary>
		public static bool paysPurchases = false;
		/// <summary>The store's price text per product id; ids not listed cost "$0.99".</summary>
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>
		{
			{ "storage_slot05", "$0.99" },
			{ "storage_slot10", "$1.99" },
			{ "storage_slot20", "$2.99" },
			{ "storage_slot30", "$3.99" },
			{ "storage_slot50", "$5.99" },
			{ "storage_slot100", "$9.99" },
		};
	}

	public enum ProductType
	{
		Consumable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		UserCancelled,
		PaymentDeclined,
		Unknown,
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class ProductDefinition
	{
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; }
		internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

		/// <summary>The product with that id, or null.</summary>
		public Product WithID(string id)
		{
			Product p;
			byId.TryGetValue(id, out p);
			return p;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!productIds.Contains(id))
				productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers the listener at once.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (!StandInStore.available)
			{
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			var controller = new StandInStoreController(listener);
			foreach (string id in builder.productIds)
			{
				string price;
				if (!StandInStore.prices.TryGetValue(id, out price))
					price = "$0.99";
				controller.products.byId[id] = new Product(new ProductDefinition(id), new ProductMetadata(price));
			}
			listener.OnInitialized(controller, controller);
		}
	}

	class StandInStoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;
		public ProductCollection products { get; } = new ProductCollection();

		public StandInStoreController(IStoreListener listener) { this.listener = listener; }

		/// <summary>Answers the listener at once: declined unless StandInStore.paysPurchases.</summary>
		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
				listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
			else if (!StandInStore.paysPurchases)
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			else
				listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
