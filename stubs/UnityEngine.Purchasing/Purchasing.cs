// Stand-in for Unity IAP's codeless store (UnityEngine.Purchasing): it initialises with the
// products of Resources/IAPProductCatalog.json and their price strings. No product has a receipt,
// and every purchase fails (unpaid) through the scene's IAPListener failure event. The store that
// decides a payment is the Payment hook, which answers "unpaid" unless a test replaces it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public ProductMetadata(string price) { localizedPriceString = price; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; }
    }

    [Serializable] public class PurchaseEvent : UnityEvent<Product> { }
    [Serializable] public class PurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

    /// <summary>The scene's listener: passes every purchase outcome on through its events.</summary>
    public class IAPListener : MonoBehaviour
    {
        public PurchaseEvent onPurchaseComplete = new PurchaseEvent();
        public PurchaseFailedEvent onPurchaseFailed = new PurchaseFailedEvent();
    }

    /// <summary>A store button: a click buys its product; the outcome comes back through its events.</summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public PurchaseEvent onPurchaseComplete = new PurchaseEvent();
        public PurchaseFailedEvent onPurchaseFailed = new PurchaseFailedEvent();
        public void PurchaseProduct() => CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
    }

    public class CodelessIAPStoreListener
    {
        internal static CodelessIAPStoreListener instance;
        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        /// <summary>
        /// The payment: given a product, the receipt of a paid purchase, or null when unpaid.
        /// Nothing here pays: it answers unpaid.
        /// </summary>
        public Func<Product, string> Payment = p => null;

        public static CodelessIAPStoreListener Instance => instance ??= new CodelessIAPStoreListener();
        public static bool initializationComplete => Instance.products.Count > 0;

        CodelessIAPStoreListener()
        {
            string path = Path.Combine(Resources.Root, "IAPProductCatalog.json");
            if (!File.Exists(path)) return;
            var catalog = (Dictionary<string, object>)MiniJson.JsonDecode(File.ReadAllText(path));
            foreach (Dictionary<string, object> p in (List<object>)catalog["products"])
            {
                string id = (string)p["id"];
                var type = (ProductType)Convert.ToInt32(p.TryGetValue("type", out var t) ? t : 0L);
                products[id] = new Product(new ProductDefinition(id, type), new ProductMetadata((string)p["price"]));
            }
            Stubs.SdkLog.Write("IAP", "initialized with " + products.Count + " products");
        }

        public Product GetProduct(string productID) => products.TryGetValue(productID, out var p) ? p : null;

        public void InitiatePurchase(string productID)
        {
            var product = GetProduct(productID);
            // the product's buttons hear the outcome; without one, the listeners do
            var buttons = Object.FindObjectsOfType<IAPButton>().Where(b => b.productId == productID).ToArray();
            var listeners = Object.FindObjectsOfType<IAPListener>();
            if (product == null)
            {
                Stubs.SdkLog.Write("IAP", "unknown product " + productID);
                return;
            }
            string receipt = Payment(product);
            Stubs.SdkLog.Write("IAP", "purchase " + productID + (receipt == null ? ": unpaid" : ": paid"));
            PlayerLoop.RunLater(() =>
            {
                if (receipt != null) product.receipt = receipt;
                foreach (var b in buttons)
                {
                    if (receipt == null) b.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                    else b.onPurchaseComplete.Invoke(product);
                }
                if (buttons.Length > 0) return;
                foreach (var l in listeners)
                {
                    if (receipt == null) l.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                    else l.onPurchaseComplete.Invoke(product);
                }
            }, 0f);
        }
    }
}
