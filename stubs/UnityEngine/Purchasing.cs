// Stand-in for the Unity engine's store (UnityEngine.Purchasing), plain: it lists the products it is given and declines every purchase unless a test's own call makes the next one pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreExtension { }
    public interface IPurchasingModule { }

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
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public partial class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; storeSpecificId = id; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public partial class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public partial class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whereas Unity reports what the store says about each product.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }
    }

    public partial class ProductCollection
    {
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public partial class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => _instance;
    }

    public partial class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        /// <summary>
        /// Both modules are ignored; the builder only collects product definitions.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static partial class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder._products.Select(d => new Product(d, FakeStore.MetadataFor(d.id))).ToList();
            EngineLoop.Post(() =>
            {
                if (products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new FakeStore.Controller(listener, new ProductCollection(products)), new FakeStore.Extensions());
            });
        }
    }

    public static partial class FakeStore
    {
        private static readonly Dictionary<string, (string Price, decimal Amount)> _prices = new Dictionary<string, (string, decimal)>();
        private static bool _payNext;
        public static readonly List<string> PurchaseAttempts = new List<string>();

        public static void SetPrice(string productId, string localizedPriceString, decimal price) => _prices[productId] = (localizedPriceString, price);

        public static void PayNextPurchaseInTest() => _payNext = true;

        internal static ProductMetadata MetadataFor(string id)
        {
            // Products without a SetPrice entry get a fixed price and their id as title, while
            // Unity takes price and title from the store.
            var price = _prices.TryGetValue(id, out var p) ? p : ("$0.99", 0.99m);
            return new ProductMetadata { localizedPriceString = price.Item1, localizedPrice = price.Item2, localizedTitle = id };
        }

        internal static void ResetState()
        {
            _prices.Clear();
            _payNext = false;
            PurchaseAttempts.Clear();
        }

        internal class Extensions : IExtensionProvider
        {
            /// <summary>
            /// Gives null for every extension, unlike Unity, which hands back the store's extension
            /// objects.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => default(T);
        }

        internal class Controller : IStoreController
        {
            private readonly IStoreListener _listener;
            public Controller(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null) return;
                PurchaseAttempts.Add(product.definition.id);
                var paid = _payNext;
                _payNext = false;
                EngineLoop.Post(() =>
                {
                    if (!paid)
                    {
                        // Without PayNextPurchaseInTest every purchase fails as declined, with no
                        // store dialog as Unity would show.
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.hasReceipt = true;
                    // The result of ProcessPurchase is ignored, so Pending leaves nothing waiting,
                    // unlike Unity, which keeps pending transactions until they are confirmed.
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
