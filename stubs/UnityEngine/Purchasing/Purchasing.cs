// Stand-in for Unity IAP (UnityEngine.Purchasing): products priced from catalog.json; purchases fail unless a test sets StandInStore.PayNextPurchase.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored here, whereas in Unity they select the store to use.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The type argument is dropped here, whereas Unity keeps it as ProductDefinition.type.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (_products.Find(p => p.id == id) == null) _products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool available)
        {
            this.definition = definition; this.metadata = metadata; availableToPurchase = available;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; private set; }

        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var catalog = StandInStore.Catalog();
            var products = new List<Product>();
            foreach (var def in builder._products)
            {
                var meta = new ProductMetadata();
                bool known = catalog.TryGetValue(def.id, out var e);
                if (known)
                {
                    meta.localizedPriceString = Str(e, "localizedPriceString");
                    meta.localizedPrice = e.TryGetProperty("localizedPrice", out var p) ? p.GetDecimal() : 0m;
                }
                products.Add(new Product(def, meta, known));
            }
            var controller = new StandInStore(listener, new ProductCollection(products.ToArray()));
            Engine.Schedule(0f, null, () => listener.OnInitialized(controller, controller));
        }

        private static string Str(JsonElement e, string name) { return e.TryGetProperty(name, out var v) ? v.GetString() : ""; }
    }

    // The billing stand-in's store. Tests may set PayNextPurchase to make the next purchase pay.
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        private static Dictionary<string, JsonElement> _catalog;
        private readonly IStoreListener _listener;

        public static bool PayNextPurchase { get; set; }

        internal StandInStore(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }

        internal static void Reset() { PayNextPurchase = false; }

        internal static Dictionary<string, JsonElement> Catalog()
        {
            if (_catalog != null) return _catalog;
            using (var s = typeof(StandInStore).Assembly.GetManifestResourceStream("UnityEngine.Purchasing.catalog.json"))
            using (var doc = JsonDocument.Parse(s))
            {
                _catalog = new Dictionary<string, JsonElement>();
                foreach (var p in doc.RootElement.EnumerateObject()) _catalog[p.Name] = p.Value.Clone();
            }
            return _catalog;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Engine.Schedule(0f, null, () =>
            {
                if (product == null || !product.availableToPurchase) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!PayNextPurchase) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                PayNextPurchase = false;
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }
}
