// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached. Every product the builder added is
// available, with blank metadata unless a test sets it; a purchase answers unpaid unless a test sets PaysForTests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
        public string localizedTitle = "";
        public string localizedDescription = "";
        public string isoCurrencyCode = "";
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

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
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> Products = new();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first) => new();

        public T Configure<T>() where T : IStoreConfiguration => (T)(object)new Store(null, null);

        public void AddProduct(string id, ProductType type) => Products.Add(id);
    }

    public static class UnityPurchasing
    {
        /// <summary>Stand-in only, for tests: the store takes the payment instead of refusing it.</summary>
        public static bool PaysForTests;
        /// <summary>Stand-in only, for tests: the metadata of a product by id.</summary>
        public static readonly Dictionary<string, ProductMetadata> MetadataForTests = new();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.Products.Select(id => new Product
            {
                definition = new ProductDefinition { id = id },
                metadata = MetadataForTests.TryGetValue(id, out var metadata) ? metadata : new ProductMetadata(),
                availableToPurchase = true,
            }).ToArray();
            var store = new Store(listener, products);
            // The listener hears back before Initialize returns, unlike Unity IAP, which reports
            // initialization later.
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        readonly IStoreListener _listener;

        public ProductCollection products { get; }

        public Store(IStoreListener listener, Product[] all)
        {
            _listener = listener;
            products = new ProductCollection { all = all };
        }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.PaysForTests)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            // The receipt is plain text, unlike Unity IAP, whose receipt is a JSON document with
            // the store, transaction id and payload.
            product.receipt = "stand-in receipt " + Guid.NewGuid();
            // The result of ProcessPurchase is ignored, so Pending leaves nothing to confirm,
            // unlike Unity IAP, which keeps a pending purchase until it is confirmed.
            _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// The callback is dropped and never called, unlike Unity IAP, which calls it when an Apple
        /// purchase is deferred.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        public void SetPublicKey(string key) { }
    }
}
