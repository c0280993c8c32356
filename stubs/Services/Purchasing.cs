// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing). No store is reached: every purchase
// answers unpaid (OnPurchaseFailed). Only a test's own call to Store.PayNextPurchase makes the next
// purchase answer paid, which then runs ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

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
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata { public string localizedPriceString { get; internal set; } = ""; }

    /// <summary>
    /// Here a product is always available to purchase, and its localized price string is empty. In
    /// Unity both come from what the store returns.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; } = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called at once, before Initialize returns, and OnInitializeFailed never
        /// is. Unity's store initializes asynchronously and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.products.all.AddRange(builder.products);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store behind the controller.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool payNext;
        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        internal Store(IStoreListener listener) { this.listener = listener; }

        /// <summary>For tests only: the next purchase answers paid.</summary>
        public static void PayNextPurchase() => payNext = true;

        public void InitiatePurchase(Product product)
        {
            bool paid = payNext;
            payNext = false;
            if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else
            {
                Debug.Log("Store: the purchase of " + product.definition.id + " is not paid.");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// This always reports failure and restores nothing. On Apple stores, Unity's restore can
        /// succeed and replay earlier purchases through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback(false);
    }
}
