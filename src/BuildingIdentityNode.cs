/*
 * One building entry in the inventory list. It shows the sprite, total charm and a marker icon,
 * forwards clicks to the owning InventoryWindow and toggles the favorite flag on a press. Outside
 * a contest the marker shows where the building is placed; inside a contest it shows whether the
 * contest theme window has selected it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingIdentityNode : MonoBehaviour
{
    [SerializeField] private InventoryWindow inventoryWindow;
    [SerializeField] private Image buildingImage;
    [SerializeField] private Text charmText;
    [SerializeField] private Image putObject;
    [SerializeField] private GameObject favoriteObject;

    private MstBuilding mstBuilding;
    private UserBuildingData userBuilding;
    private bool isContest;
    
    public void Initialize(MstBuilding mstBuilding, UserBuildingData userBuilding, Sprite sp, bool isContest)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        this.isContest = isContest;

        buildingImage.sprite = sp;
        // Displayed charm is the master base charm plus the owned building's own charm, so 10 + 3
        // shows "13".
        charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();
        if (!isContest)
        {
            putObject.gameObject.SetActive(userBuilding.useFlag==(int)UseFlag.House||userBuilding.useFlag==(int)UseFlag.Studio);
            // The sprite name is built from useFlag + 1, so the placement flag picks which
            // put_icon sprite appears.
            if (putObject.gameObject.activeSelf) putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag + 1));
        }
        else
        {
            putObject.gameObject.SetActive(inventoryWindow.contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding));
            if (putObject.gameObject.activeSelf) putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("check_1");
        }

        favoriteObject.SetActive(userBuilding.favorite==1);
    }

    public void Click()
    {
        inventoryWindow.ClickIdentityNode(mstBuilding, userBuilding);
    }

    public void Press()
    {
        // Flips favorite between 1 and 0, and any other value becomes 1. Re-running Initialize
        // with the cached sprite and mode refreshes the star.
        userBuilding.favorite=userBuilding.favorite==1?0:1;
        Initialize(mstBuilding, userBuilding, buildingImage.sprite, isContest);
    }
}
