/*
 * Sells coins for diamonds. Open builds one tile per entry of the fixed product list, but only the
 * first time. A tile tap comes back through ClickNode, which sends the player to the diamond shop
 * when the price is out of reach, or else remembers the product and opens a confirmation. Buy
 * passes the purchase to BuyManager and shows the result window, so it relies on ClickNode having
 * set currentProduct first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinShop : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    Window listWindow = null;
    [SerializeField]
    CoinShopNode nodeBase = null;
    /// <summary>
    /// Guards CreateNode so the tiles are built once per component and reused on later opens.
    /// </summary>
    bool isLoad = false;
    [SerializeField]
    Window confirmWindow = null;
    [SerializeField]
    CoinShopNode confirmNode = null;
    [SerializeField]
    DiamondShop diamondShop = null;
    #endregion

    /// <summary>
    /// 商品クラス
    /// </summary>
    public class Product
    {
        /// <summary>
        /// id picks the icon sprite, price is in diamonds, and volume is the number of coins shown
        /// and bought.
        /// </summary>
        public int id = 0;
        public int price = 0;
        public int volume = 0;

        public Product(int id, int price, int volume)
        {
            this.id = id;
            this.price = price;
            this.volume = volume;
        }
    }

    /// <summary>
    /// 商品リスト
    /// </summary>
    public static readonly List<Product> ProductList = new List<Product>
    {
        new Product(1,25,2500),
        new Product(2,50,5250),
        new Product(3,105,11250),
        new Product(4,230,26000),
        new Product(5,500,60000),
        new Product(6,1000,135000),
    };

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        CreateNode();

        //ウィンドウを開く
        listWindow.openFlag = true;
    }

    /// <summary>
    /// ノードを作成する
    /// </summary>
    void CreateNode()
    {
        if (isLoad) return;

        nodeBase.gameObject.SetActive(true);
        for (int i = 0, max = ProductList.Count; i < max; i++)
        {
            //生成
            CoinShopNode node = Instantiate(nodeBase);
            // Clones are placed under the template's parent without keeping world position. They
            // are not stored anywhere; each tile holds its own product.
            node.transform.SetParent(nodeBase.transform.parent, false);

            //設定
            node.Initialize(ProductList[i]);
        }
        nodeBase.gameObject.SetActive(false);

        isLoad = true;
    }

    Product currentProduct = null;

    /// <summary>
    /// ノードを押下
    /// </summary>
    public void ClickNode(Product product)
    {
        //ダイヤの所持金が足りているか確認
        if (product.price > SaveData.Instance.diamond)
        {
            //購入ウィンドウを前に表示する
            diamondShop.Open();

            return;
        }

        // Reached only when the diamonds held are at least the price. For example, holding exactly
        // 25 is enough for the 2500-coin product.
        confirmNode.Initialize(product);
        currentProduct = product;

        confirmWindow.openFlag = true;
    }

    /// <summary>
    /// 購入する
    /// </summary>
    public void Buy()
    {
        confirmWindow.openFlag = false;

        // BuyManager.BuyItem receives the remembered product's coin volume and diamond price, and
        // the result tile then shows that same product.
        BuyManager.BuyItem(BuyManager.Category.Coin, 0, currentProduct.volume,BuyManager.CurrencyType.Diamond, currentProduct.price, true);

        resultNode.Initialize(currentProduct);
        resultWindow.openFlag = true;
    }

    #region SerializeField
    [SerializeField]
    Window resultWindow = null;
    [SerializeField]
    CoinShopNode resultNode = null;
    #endregion
}
