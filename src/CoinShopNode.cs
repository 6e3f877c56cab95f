/*
 * Displays one coin product and reports taps to the coin shop. Initialize stores the product and
 * sets the icon named shop_icon_coin_ plus its id, the coin amount and, when a price label exists,
 * the diamond price. Click passes the stored product to CoinShop.ClickNode.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinShopNode : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    CoinShop coinShop = null;

    [SerializeField]
    Image iconImage = null;
    [SerializeField]
    Text volumeText = null;
    [SerializeField]
    Text priceText = null;
    #endregion

    const string imageName = "shop_icon_coin_";

    CoinShop.Product product = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(CoinShop.Product product)
    {
        this.product = product;

        //画像を設定
        iconImage.sprite = SpriteAtlasHolder.Instance.GetUISprite(imageName + product.id.ToString());

        //コインの量
        volumeText.text = "x" + product.volume.ToString();

        //値段
        if (priceText != null)
        {
            // The price label is optional; a node without one shows only the icon and volume.
            priceText.text = product.price.ToString();
        }
    }

    /// <summary>
    /// 押下
    /// </summary>
    public void Click()
    {
        coinShop.ClickNode(product);
    }
}
