/*
 * One row in the sale list, showing a building's icon, rarity stars and sale price. Initialize
 * always starts it unselected. Each Click flips the selection, updates the marker, and reports the
 * building, its record and the new state to InventoryWindow.ClickSaleNode.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySaleNode : MonoBehaviour {

    [SerializeField]
    private InventoryWindow inventoryWindow = null;

    [SerializeField]
    private Image itemImage = null;

    [SerializeField]
    private GameObject[] starObjects = null;

    [SerializeField]
    private Text priceText = null;

    [SerializeField]
    private GameObject selectObject = null;

    private MstBuilding mstBuilding = null;

    private UserBuildingData userBuilding = null;

    private bool isSelect = false;

    public void Initialize(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        for (int i = 0, max = starObjects.Length; i < max; i++)
        {
            // Shows the first rare stars, as InventoryNode does.
            starObjects[i].SetActive(i < mstBuilding.rare);
        }
        priceText.text = mstBuilding.salePrice.ToString();
        isSelect = false;
        selectObject.SetActive(isSelect);
    }

    public void Click()
    {
        isSelect = !isSelect;
        selectObject.SetActive(isSelect);
        inventoryWindow.ClickSaleNode(mstBuilding, userBuilding, isSelect);
    }
}
