/*
 * Sells diamond packs through a consumable in-app purchase layer. A product load starts in Start
 * and can be retried from Open. isConnect marks a load in flight, and isLoad marks that shop nodes
 * exist. A successful load pairs store products with product data by index to build the nodes. A
 * node click calls Buy, which holds the node in currentShopNode until the purchase callback
 * credits the diamonds or reports an error.
 */
using UnityEngine;

public class DiamondShop : MonoBehaviour
{
	/// <summary>
	/// True while a product load request is waiting for its callback.
	/// </summary>
	bool isConnect;
	/// <summary>
	/// Set only after CreateNode has built the nodes.
	/// </summary>
	bool isLoad;

	[SerializeField] DiamondShopNode nodeBase;

	[SerializeField] Window listWindow;

	[SerializeField] Window resultWindow;
	[SerializeField] DiamondShopNode resultNode;

	DiamondShopNode currentShopNode;


	void Start()
	{
		isConnect = true;

		// The loader reports through the success or the failure callback; on failure the shop
		// simply stays unloaded.
		var task = new JALNEDOR.Purchase4.Android.Consumable.ProductLoader(MainManager.User.GenerateId
			, (iPurchase) => {
				var productLoader = iPurchase as JALNEDOR.Purchase4.Android.Consumable.ProductLoader;
				CreateNode(productLoader);
				isConnect = false;
			}
			, (iPurchase) => {
				isConnect = false;
			});
	}


	public void CreateNode(JALNEDOR.Purchase4.Android.Consumable.ProductLoader productLoader)
	{
		// Nodes pair Products[i] with productList[i], so both must be non-empty and of equal
		// length; otherwise no node is built.
		if (productLoader == null || productLoader.Products == null || productLoader.Products.Length == 0 || productLoader.ProductJson == null || productLoader.ProductJson.productList == null || productLoader.ProductJson.productList.Length == 0 || productLoader.Products.Length != productLoader.ProductJson.productList.Length)
		{
			return;
		}

		nodeBase.gameObject.SetActive(true);
		for (int i = 0, n = productLoader.Products.Length; i < n; i++)
		{
			var node = Instantiate(nodeBase);
			node.transform.SetParent(nodeBase.transform.parent, false);
			node.Initialize(productLoader.Products[i], productLoader.ProductJson.productList[i]);
		}

		nodeBase.gameObject.SetActive(false);

		isLoad = true;
	}


	public void Open()
	{
		// Opens directly when loaded. Otherwise it retries the load only if none is already
		// running, with a loading indicator and an error window on failure.
		if (isLoad)
		{
			listWindow.openFlag = true;
		}
		else if (!isConnect)
		{
			LoadingWindow.OpenLoad();
			var task = new JALNEDOR.Purchase4.Android.Consumable.ProductLoader(MainManager.User.GenerateId
				, (iPurchase) => {
					var productLoader = iPurchase as JALNEDOR.Purchase4.Android.Consumable.ProductLoader;
					LoadingWindow.CloseLoad();
					CreateNode(productLoader);
					listWindow.openFlag = true;
					isConnect = false;
				}
				, (iPurchase) => {
					LoadingWindow.CloseLoad();
					LoadingWindow.OpenError();
					isConnect = false;
				});
		}
	}


	public void Buy(DiamondShopNode node)
	{
		// Only one purchase at a time: clicks are ignored until the current one resolves.
		if (currentShopNode != null)
		{
			return;
		}

		currentShopNode = node;

		LoadingWindow.OpenLoad();

		var task = new JALNEDOR.Purchase4.Android.Consumable.ProductBuyer(MainManager.User.GenerateId, node.productDto.productId, SuccessBuy, FailedBuy);
	}


	void SuccessBuy(JALNEDOR.Purchase4.IPurchase iPurchase)
	{
		LoadingWindow.CloseLoad();

		var productJsonSender = iPurchase as JALNEDOR.Purchase4.Android.Consumable.ProductBuyer;
		// A success callback without products is handled as a failure.
		if (productJsonSender == null || productJsonSender.Products == null || productJsonSender.Products.Length == 0)
		{
			FailedBuy(iPurchase);
			return;
		}

		// Credits the node's volume and records the purchase for tracking and analytics with its
		// price and currency.
		SaveData.Instance.diamond += currentShopNode.productDto.volume;
		AppsFlyerCustom.Purchase(currentShopNode.productDto.price);

		JALNEDOR.GoogleAnalytics.LogTransaction(currentShopNode.productDto.productId, currentShopNode.productDto.productId, (double)currentShopNode.product.metadata.localizedPrice, 0.0, 0.0, currentShopNode.product.metadata.isoCurrencyCode);

		resultNode.Initialize(currentShopNode.product, currentShopNode.productDto);

		resultWindow.openFlag = true;

		// Cleared last so the next purchase can start.
		currentShopNode = null;
	}


	void FailedBuy(JALNEDOR.Purchase4.IPurchase iPurchase)
	{
		LoadingWindow.CloseLoad();

		LoadingWindow.OpenError();

		currentShopNode = null;
	}
}
