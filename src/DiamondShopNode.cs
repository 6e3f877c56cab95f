/*
 * Displays one diamond pack, a store product plus its product data, and sends clicks to the shop.
 * The icon name is the prefix plus the price, for example price 120 gives shop_icon_diamond_120.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class DiamondShopNode : MonoBehaviour
{
	[SerializeField] DiamondShop diamondShop;
	[SerializeField] Image iconImage;
	[SerializeField] Text volumeText;
	[SerializeField] Text priceText;

	const string imageName = "shop_icon_diamond_";

	public Product product { get; private set; }
	public JALNEDOR.Purchase4.ProductDto productDto { get; private set; }

	public void Initialize(Product product, JALNEDOR.Purchase4.ProductDto productDto)
	{
		this.product = product;
		this.productDto = productDto;

		iconImage.sprite = SpriteAtlasHolder.Instance.GetUISprite(imageName + productDto.price.ToString());

		volumeText.text = "x" + productDto.volume.ToString();

		// The localized store price is shown only when a price text is assigned.
		if (priceText != null)
		{
			priceText.text = product.metadata.localizedPriceString;
		}
	}


	public void Click()
	{
		diamondShop.Buy(this);
	}
}
