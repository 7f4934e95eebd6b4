// Stand-in for Unity's in-app purchasing service: the store knows the products it was given,
// knows no prices, and answers every purchase unpaid. Only a test's own call of
// IStoreListener.ProcessPurchase delivers a paid product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Always empty here, while in Unity IAP it holds the store's price text once the store has
        /// initialised.
        /// </summary>
        public string localizedPriceString { get; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; } = true;

        /// <summary>
        /// The type is dropped, while Unity's ProductDefinition keeps it.
        /// </summary>
        public Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id);
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToList();
        }

        // The product with this id, or null when the store has none.
        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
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
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Initialises at once with the builder's products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }

        // The controller and extension provider handed to the listener.
        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            // No payment is ever taken.
            public void InitiatePurchase(Product product)
            {
                // The failure is reported during the call itself, while the real store answers
                // later.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            // No store extensions exist here.
            public T GetExtension<T>() where T : IStoreExtension
            {
                // Callers always get null here, while Unity IAP returns an extension object for
                // the requested type.
                return default;
            }
        }
    }
}
