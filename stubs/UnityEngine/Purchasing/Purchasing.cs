// Stand-in for Unity IAP billing (UnityEngine.Purchasing): the store answers every purchase unpaid; only tests switch it to paid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Pending }
    public enum PurchaseFailureReason { ExistingPurchasePending, ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule
    {
        // Set only by test code: the store then takes payment and hands ProcessPurchase a receipt.
        public static bool TestPaid;

        /// <summary>
        /// Gives a new module on each call, where Unity's returns one shared instance.
        /// </summary>
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored and the builder only collects product definitions, where
        /// Unity takes the store setup from the module.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every configured product is made available, with the price that NewProduct derives
            // from its id, where Unity asks the store and marks products the store does not know
            // as unavailable.
            Store store = new Store(listener, builder.products.Select(NewProduct).ToArray());
            store.Later(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        // The local price is made up from the product id: its trailing digits in yen, else 120 yen.
        private static Product NewProduct(ProductDefinition definition)
        {
            string digits = new string(definition.id.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            decimal price = digits.Length > 0 ? decimal.Parse(digits) : 120m;
            return new Product
            {
                definition = definition,
                availableToPurchase = true,
                metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = "¥" + price.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), isoCurrencyCode = "JPY" },
            };
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly HashSet<Product> pending = new HashSet<Product>();
            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection { all = all };
            }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                Later(() =>
                {
                    if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (pending.Contains(product)) listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    else if (!StandardPurchasingModule.TestPaid) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                    {
                        product.transactionID = "GPA." + System.Guid.NewGuid().ToString("N");
                        JObject payload = new JObject { ["orderId"] = product.transactionID, ["productId"] = product.definition.id, ["purchaseTime"] = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                        product.receipt = new JObject { ["Store"] = "GooglePlay", ["TransactionID"] = product.transactionID, ["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None) }.ToString(Newtonsoft.Json.Formatting.None);
                        // Pending (the only answer there is): the purchase stays open until ConfirmPendingPurchase
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                        pending.Add(product);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // Only clears the pending mark so the product can be bought again, where Unity
                // also finishes the transaction with the store.
                pending.Remove(product);
            }

            // Answers on the main thread in a later frame, as the store does.
            public void Later(System.Action action)
            {
                if (host == null)
                {
                    GameObject gameObject = new GameObject("UnityPurchasing");
                    Object.DontDestroyOnLoad(gameObject);
                    host = gameObject.AddComponent<Host>();
                }
                host.StartCoroutine(Next(action));
            }

            private static IEnumerator Next(System.Action action)
            {
                yield return null;
                action();
            }

            private static Host host;
        }

        private class Host : MonoBehaviour { }
    }
}
