// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products the builder
// added, with no prices (availableToPurchase false, so the shop shows its own prices), and answers
// every purchase unpaid (OnPurchaseFailed) on a later frame, unless a test set
// StoreStandIn.AcceptPurchases, in which case it calls ProcessPurchase on a later frame.
// Also the namespaces IAPManager names in its usings: UnityEngine.Purchasing.Security,
// UnityEngine.UI and UnityEngine.Events (each holds one empty marker type so that it exists).
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>The store stand-in's test switch. Only tests set it.</summary>
public static class StoreStandIn
{
    /// <summary>When true, purchases are paid (ProcessPurchase); otherwise they fail. Default false.</summary>
    public static bool AcceptPurchases;
}

namespace UnityEngine.Purchasing.Security { public static class SecurityNamespace { } }
namespace UnityEngine.UI { public static class UINamespace { } }
namespace UnityEngine.Events { public static class EventsNamespace { } }

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode { StandardUser }
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { UserCancelled }
    public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public interface IMicrosoftConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    /// <summary>Store-specific product ids: { { "id", storeName }, ... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> m_Ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, string storeName) { m_Ids.Add(new KeyValuePair<string, string>(id, storeName)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        class Configuration : IMicrosoftConfiguration, IGooglePlayConfiguration
        {
            public bool useMockBillingSystem { get; set; }
            public void SetPublicKey(string key) { }
        }

        readonly Configuration m_Configuration = new Configuration();
        internal readonly List<Product> m_Products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public T Configure<T>() { return (T)(object)m_Configuration; }

        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.Add(new Product(id));
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = string.Empty;
    }

    public class Product
    {
        internal Product(string id) { definition = new ProductDefinition { id = id }; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>False: the stand-in store has no prices.</summary>
        public bool availableToPurchase { get { return false; } }
        /// <summary>Set when a purchase is accepted.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }
        /// <summary>In the order the builder added them.</summary>
        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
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

    public interface IExtensionProvider { T GetExtension<T>(); }

    public interface IAppleExtensions { void RegisterPurchaseDeferredListener(Action<Product> callback); }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.m_Products.ToArray());
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener m_Listener;

            public Store(IStoreListener listener, Product[] products)
            {
                m_Listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Engine.Later(() =>
                {
                    if (StoreStandIn.AcceptPurchases)
                    {
                        product.receipt = "stand-in store receipt for " + product.definition.id;
                        m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    }
                });
            }

            public T GetExtension<T>() { return (T)(object)this; }

            /// <summary>No purchase is ever deferred here.</summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}
