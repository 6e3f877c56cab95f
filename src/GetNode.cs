/*
 * Shows one obtained item as its sprite and an "x"-prefixed amount, so a volume of 5 shows "x5".
 * The Item overload unpacks BuyManager.Item into category, id and volume for the other overload.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetNode : MonoBehaviour
{
    [SerializeField]
    private Image itemImage;
    [SerializeField]
    private Text volumeText; 

    public void Initialize(BuyManager.Item data)
    {
        Initialize(data.itemCategory, data.itemId, data.itemVolume);
    }

    public void Initialize(BuyManager.Category category, int itemId, int volume)
    {
        itemImage.sprite = BuyManager.GetSprite(category, itemId);
        volumeText.text = "x" + volume.ToString();
    }
}
