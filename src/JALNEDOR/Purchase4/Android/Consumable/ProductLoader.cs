/*
 * Fetches the product list from the server, then initialises the store with those consumable
 * ids. Products[i] is the store's product of ProductJson.productList[i]. The loader stays the
 * store's listener and hands purchase events to the current ProductBuyer.
 */
using System;
using UnityEngine.Purchasing;
using JALNEDOR.Json;

namespace JALNEDOR.Purchase4.Android.Consumable
{
    public class ProductLoader : IPurchase, IStoreListener
    {
        internal static IStoreController Controller;
        internal static ProductBuyer Buyer;

        private readonly Action<IPurchase> _success;
        private readonly Action<IPurchase> _failure;

        public Product[] Products { get; private set; }
        public ProductJson ProductJson { get; private set; }

        public ProductLoader(string generateId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            _success = success;
            _failure = failure;
            new JsonController<ProductJson>(Url.Purchase("GetProductList"), json =>
            {
                ProductJson = json;
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                foreach (var product in json.productList) builder.AddProduct(product.productId, ProductType.Consumable);
                UnityPurchasing.Initialize(this, builder);
            }, () => _failure(this), "generate_id", generateId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Controller = controller;
            Products = Array.ConvertAll(ProductJson.productList, p => controller.products.WithID(p.productId));
            _success(this);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _failure(this);
        }

        // The purchase stays pending until the server has verified its receipt.
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (Buyer != null) Buyer.Verify(e.purchasedProduct);
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (Buyer != null) Buyer.Fail();
        }
    }
}
