/*
 * A diamond product: the store id, the number of diamonds and its price in yen (which names its icon).
 */
using System;

namespace JALNEDOR.Purchase4
{
    [Serializable]
    public class ProductDto
    {
        public string productId;
        public int volume;
        public int price;
    }
}
