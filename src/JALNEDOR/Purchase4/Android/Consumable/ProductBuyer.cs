/*
 * Buys one consumable product, then has the server verify its receipt. Success comes with the
 * bought product in Products; the store purchase is confirmed only after the server accepted it.
 */
using System;
using UnityEngine.Purchasing;
using JALNEDOR.Json;

namespace JALNEDOR.Purchase4.Android.Consumable
{
    public class ProductBuyer : IPurchase
    {
        private readonly string _generateId;
        private readonly Action<IPurchase> _success;
        private readonly Action<IPurchase> _failure;

        public Product[] Products { get; private set; }

        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            _generateId = generateId;
            _success = success;
            _failure = failure;
            ProductLoader.Buyer = this;
            ProductLoader.Controller.InitiatePurchase(productId);
        }

        internal void Verify(Product product)
        {
            ProductLoader.Buyer = null;
            new JsonController<JsonBase>(Url.Purchase("Verify"), json =>
            {
                ProductLoader.Controller.ConfirmPendingPurchase(product);
                Products = new[] { product };
                _success(this);
            }, Fail, "generate_id", _generateId, "product_id", product.definition.id, "receipt", product.receipt);
        }

        internal void Fail()
        {
            ProductLoader.Buyer = null;
            _failure(this);
        }
    }
}
