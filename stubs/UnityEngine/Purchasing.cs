// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt: the store
// initialises with the builder's products a frame later and answers every purchase unpaid
// (PaymentDeclined), to its listener or to the purchase button (IAPButton) that asked. Only a test's
// own call to UnityPurchasing.PayForTests makes it pay.
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete }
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

        /// <summary>Answers a purchase a frame later: paid only when a test asked for it.</summary>
        internal static void Answer(string productId, Action<Product> paid, Action<Product, PurchaseFailureReason> failed)
        {
            var product = new Product { definition = new ProductDefinition { id = productId } };
            Player.Log($"[purchase] {productId}: {(pays ? "paid" : "declined")}");
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                if (pays) paid(product);
                else failed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public List<Product> products;

            public void InitiatePurchase(string productId) =>
                Answer(productId, p => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p }), listener.OnPurchaseFailed);
        }
    }

    /// <summary>The purchase button: a tap on its Button buys productId; the answer goes to its events.</summary>
    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
        public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

        private void Awake() =>
            GetComponent<Button>().onClick.AddListener(() => UnityPurchasing.Answer(productId, onPurchaseComplete.Invoke, onPurchaseFailed.Invoke));
    }
}
