// Stand-in for UnityEngine.Purchasing (Unity IAP): a billing service where every purchase goes unpaid unless a test pays it.
// Test hooks (only tests call these): StoreStandIn.CompletePurchase(string productId) -> PurchaseProcessingResult,
// StoreStandIn.SetPrice(string productId, string localizedPriceString).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only NonConsumable exists in this stub, while Unity IAP's ProductType also has Consumable
    /// and Subscription.
    /// </summary>
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IExtensionProvider { }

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
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return Module; }
    }

    public class ConfigurationBuilder
    {
        private class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { } // the stand-in checks no receipts
        }

        private readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored in this stub, unlike Unity IAP, where the builder takes
        /// its store from the module.
        /// </summary>
        private ConfigurationBuilder(IPurchasingModule module) { }
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(module); }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (_googlePlay is T) return (T)(object)_googlePlay;
            throw new ArgumentException("No store configuration of type " + typeof(T).Name);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!Products.Any(p => p.id == id)) Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped in this stub, while Unity IAP's ProductDefinition keeps it
        /// in a type property.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string price)
        {
            this.definition = definition;
            // Until SetPrice gives one, the price string is empty here, while Unity IAP fills it
            // from the store's product data.
            metadata = new ProductMetadata { localizedPriceString = price ?? "" };
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class ProductCollection
    {
        private readonly Product[] _products;
        internal ProductCollection(Product[] products) { _products = products; }
        public Product WithID(string id) { return _products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Every added product is available; the listener hears OnInitialized at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreStandIn.Controller(listener, builder.Products);
            StoreStandIn.Current = controller;
            if (builder.Products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            listener.OnInitialized(controller, controller);
        }
    }

    public static class StoreStandIn
    {
        private static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        internal static Controller Current;

        internal class Controller : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener Listener;
            public Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                Listener = listener;
                products = new ProductCollection(definitions.Select(d =>
                {
                    string price;
                    Prices.TryGetValue(d.id, out price);
                    return new Product(d, price);
                }).ToArray());
            }
            public ProductCollection products { get; private set; }

            /// <summary>Nobody pays in the stand-in: the purchase fails as declined (unknown products as unavailable).</summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                var reason = product != null ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
                EngineHost.Print("store: purchase " + productId + " failed: " + reason);
                Listener.OnPurchaseFailed(product ?? new Product(new ProductDefinition(productId, ProductType.NonConsumable), null), reason);
            }
        }

        /// <summary>Test hook: the store reports the product as paid to the initialized listener.</summary>
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            if (Current == null) throw new InvalidOperationException("store not initialized");
            var product = Current.products.WithID(productId);
            if (product == null) throw new ArgumentException("unknown product " + productId);
            EngineHost.Print("store: purchase " + productId + " paid");
            return Current.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>Test hook: the localized price string of a product (now and for stores initialized later).</summary>
        public static void SetPrice(string productId, string localizedPriceString)
        {
            Prices[productId] = localizedPriceString;
            var product = Current != null ? Current.products.WithID(productId) : null;
            if (product != null) product.metadata.localizedPriceString = localizedPriceString;
        }
    }
}
