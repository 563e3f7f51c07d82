// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt: the store
// initialises with the builder's products a frame later and answers every purchase unpaid
// (PaymentDeclined). Only a test's own call to UnityPurchasing.PayForTests makes it pay.
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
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
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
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

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool pays;

        static UnityPurchasing() => Engine.Reset += () => pays = false;

        /// <summary>For tests only: the store pays for the purchases that follow.</summary>
        public static void PayForTests(bool pay) => pays = pay;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                Player.Log("[purchase] store ready: " + string.Join(", ", store.products.Select(p => p.definition.id)));
                listener.OnInitialized(store, store);
            });
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public List<Product> products;

            public void InitiatePurchase(string productId)
            {
                var product = products.FirstOrDefault(p => p.definition.id == productId)
                              ?? new Product { definition = new ProductDefinition { id = productId } };
                Player.Log($"[purchase] {productId}: {(pays ? "paid" : "declined")}");
                Observable.TimerFrame(1).Subscribe(_ =>
                {
                    if (pays) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
