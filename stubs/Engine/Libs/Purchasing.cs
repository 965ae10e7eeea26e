// Stand-in for Unity IAP (UnityEngine.Purchasing, outside library): a store with the builder's products that
// answers every purchase UNPAID (PaymentDeclined); only a test may set StandInStoreController.paidForTests.
// Only the members the game scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    // This store never fails to start, so no reason is ever given.
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Always empty here; the real store fills it with the product's local price text.
        /// </summary>
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }

        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStoreController store = new StandInStoreController(listener, builder.products);
            // OnInitialized runs before Initialize returns, whereas the real Unity IAP answers
            // later, once the store has replied.
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Billing stays in force: purchases are declined unless a test's own call sets this.
        public static bool paidForTests;

        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// The answer comes before InitiatePurchase returns, unlike the real store, which reports
        /// later.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (paidForTests)
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        // Nothing was ever bought here: the restore ends well and no ProcessPurchase follows.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
