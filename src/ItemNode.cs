/*
 * Shows a shop item's icon and either its price with a currency icon or, once the item is owned,
 * the owned count, all looked up in BuyManager by category and id. Update refreshes the images
 * only when the category or id changes, and it refreshes the value every frame. This way the
 * display follows purchases and inspector edits without extra calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemNode : MonoBehaviour
{
    [SerializeField]
    private BuyManager.Category itemCategory = BuyManager.Category.Building;
    /// <summary>
    /// Starts as None so the first Update loads the images unless itemCategory is itself None.
    /// </summary>
    private BuyManager.Category lastItemCategory = BuyManager.Category.None;
    [SerializeField]
    private int itemId = 0;
    private int lastItemId = 0;

    [SerializeField]
    private Image itemImage = null;

    [SerializeField] private GameObject priceObject = null;
    [SerializeField]
    private Image currencyImage = null;
    [SerializeField]
    private Text priceText = null;

    [SerializeField] private GameObject possesionObject = null;
    [SerializeField]
    private Text possesionText = null;

    // Update is called once per frame
    private void Update()
    {
        if(itemCategory != lastItemCategory || itemId != lastItemId)
        {
            ChangeImage();
        }

        UpdateValue();
    }

    private void ChangeImage()
    {
        itemImage.sprite = BuyManager.GetSprite(itemCategory, itemId);
        currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.GetCurrencyType(itemCategory, itemId));

        // Remembering the drawn pair stops the sprite lookups from repeating every frame.
        lastItemCategory = itemCategory;
        lastItemId = itemId;
    }

    private void UpdateValue()
    {
        var possesion = BuyManager.GetPossesionNum(itemCategory, itemId);
        // Any owned count above zero hides the price, and at zero the price is shown instead.
        if(possesion > 0)
        {
            // The activeSelf checks skip SetActive calls when the state already matches, since
            // this runs every frame.
            if(priceObject != null && priceObject.activeSelf)
            {
                priceObject.SetActive(false);
            }
            if (priceText != null && priceText.gameObject.activeSelf)
            {
                priceText.gameObject.SetActive(false);
            }

            if (possesionObject != null && !possesionObject.activeSelf)
            {
                possesionObject.SetActive(true);
            }
            if(possesionText != null)
            {
                if (!possesionText.gameObject.activeSelf)
                {
                    possesionText.gameObject.SetActive(true);
                }
                possesionText.text = string.Empty + possesion.ToString();
            }
        }
        else
        {
            if (priceObject != null && !priceObject.activeSelf)
            {
                priceObject.SetActive(true);
            }
            if (priceText != null)
            {
                if (!priceText.gameObject.activeSelf)
                {
                    priceText.gameObject.SetActive(true);
                }
                // The price text is rewritten every frame, so a price change in BuyManager shows
                // without reopening.
                priceText.text = string.Empty + BuyManager.GetPrice(itemCategory, itemId);
            }

            if (possesionObject != null && possesionObject.activeSelf)
            {
                possesionObject.SetActive(false);
            }
            if (possesionText != null && possesionText.gameObject.activeSelf)
            {
                possesionText.gameObject.SetActive(false);
            }
        }
    }
}
