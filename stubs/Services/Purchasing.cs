// Stand-in for Unity IAP (UnityEngine.Purchasing, .Extension, .Security): a store that knows the configured products and answers every purchase unpaid unless a test approves it.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension { }

	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition
	{
		public string id { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; private set; }
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string title, decimal price, string currencyCode)
		{
			localizedTitle = title;
			localizedPrice = price;
			isoCurrencyCode = currencyCode;
			localizedPriceString = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Never set in this stub, so it stays null; Unity IAP fills it with a receipt string once
		/// the product has been purchased.
		/// </summary>
		public string receipt { get; private set; }

		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		public ProductCollection(Product[] all)
		{
			this.all = all;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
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
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The modules passed in are ignored in this stub, so the builder depends on none of them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static HashSet<string> approved = new HashSet<string>();

		// Test hook, the only way a purchase is paid: the next purchase of this product goes through, once.
		public static void ApprovePurchase(string productId)
		{
			approved.Add(productId);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Every product gets a title made from its id, a price of 0.99 and the code USD, and
			// its price string always begins with "$"; Unity IAP takes this metadata from the
			// store.
			var products = builder.products.ConvertAll(d => new Product(d, new ProductMetadata(TitleFromId(d.id), 0.99m, "USD")));
			var store = new Store(listener, new ProductCollection(products.ToArray()));
			// The listener hears of the store before Initialize returns; in Unity IAP
			// initialization finishes later, once the store has answered.
			listener.OnInitialized(store, store);
		}

		// "com.zalvolor.pokeclicker.coins_100" -> "Coins 100"
		static string TitleFromId(string id)
		{
			string[] words = id.Substring(id.LastIndexOf('.') + 1).Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; i++)
			{
				words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
			}
			return string.Join(" ", words);
		}

		// The store's answer to a purchase, a frame after it starts.
		static void Answer(IStoreListener listener, Product product)
		{
			if (approved.Remove(product.definition.id))
			{
				Debug.Log("Purchase " + product.definition.id + ": approved");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
			{
				Debug.Log("Purchase " + product.definition.id + ": unpaid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				if (product == null)
				{
					Debug.Log("Trying to purchase null Product");
					return;
				}
				NextFrame.Run(() => Answer(listener, product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T ? (T)(object)this : default(T);
			}

			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
				// No purchase is ever deferred here.
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState { Purchased }

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; set; }
		public DateTime purchaseDate { get; set; }
		public string transactionID { get; set; }
		public GooglePurchaseState purchaseState { get; set; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; set; }
		public DateTime purchaseDate { get; set; }
		public string transactionID { get; set; }
		public string originalTransactionIdentifier { get; set; }
		public DateTime subscriptionExpirationDate { get; set; }
		public DateTime cancellationDate { get; set; }
		public int quantity { get; set; }
	}

	public class IAPSecurityException : Exception { }

	public static class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	public static class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	// The game validates receipts only on Android and Apple players, never on this desktop one; no receipt is valid here.
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException();
		}
	}
}
