/*
 * Server answer of the product list.
 */
using JALNEDOR.Json;

namespace JALNEDOR.Purchase4
{
    public class ProductJson : JsonBase
    {
        public ProductDto[] productList;
    }
}
