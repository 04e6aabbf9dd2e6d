// Stand-in for the in-app store (namespace UnityEngine.Purchasing), a billing service: it answers
// unpaid. Initialize reports the configured products on the next frame; a purchase reports
// OnPurchaseFailed on a later frame. Only a test's own call to StandInStore.PayNextPurchase makes
// the next purchase pay, and then ProcessPurchase comes on a later frame.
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

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        PaymentDeclined,
        UserCancelled,
        Unknown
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

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        internal List<Product> list = new List<Product>();

        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.list.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore { listener = listener, products = builder.products };
            // Initialisation here always succeeds on the next frame and never calls
            // OnInitializeFailed, unlike Unity's store, which can report a failure.
            Host.NextFrame(() => listener.OnInitialized(store, store));
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider
    {
        internal static bool paying;
        internal IStoreListener listener;

        public ProductCollection products { get; internal set; }

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void PayNextPurchase() => paying = true;

        public void InitiatePurchase(Product product)
        {
            bool paid = paying;
            paying = false;
            Host.NextFrame(() =>
            {
                if (paid)
                {
                    product.receipt = "stand-in receipt for " + product.definition.id;
                    // The result ProcessPurchase returns is ignored, so Pending never holds a
                    // purchase open as it does in Unity's store.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        /// <summary>
        /// In this stub every extension asked for comes back as the default value, null for an
        /// interface, while Unity's store hands back an extension object.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}
