/*
 * One list row serves two lists: the shop, where the player picks how many of a building to buy,
 * and the box of owned buildings, where an item is chosen or marked as favorite. InitializeShop or
 * InitializeBox shows the matching half and fills it, and both go through InitializeCommon for the
 * icon and stars. In the shop, selectCount stays between 0 and the room left under maxNum, and
 * each change is reported to InventoryWindow.ClickPlus. In the box, Interior items read their
 * single UserBuildingData record; in contest mode they are compared with the contest theme
 * window's selection instead. Clicks are filtered here before InventoryWindow receives them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryNode : MonoBehaviour
{
    //--------ShopNode--------//

    [SerializeField]
    private InventoryWindow inventoryWindow = null;

    [SerializeField]
    private GameObject shopObject = null;

    //--------BoxNode--------//

    [SerializeField]
    private GameObject boxObject = null;

    //--------Common--------//

    [SerializeField]
    private Image[] itemImages;

    [SerializeField]
    private GameObject[] starObjects = null;

    //--------ShopNode--------//

    [SerializeField]
    private GameObject priceObject = null;

    [SerializeField]
    private Image currencyImage = null;

    [SerializeField]
    private Text priceText = null;

    [SerializeField]
    private Text possesionShopText = null;

    [SerializeField]
    private Text selectText = null;

    [SerializeField]
    private string normalBack = string.Empty;

    [SerializeField]
    private string selectBack = string.Empty;

    //--------BoxNode--------//

    [SerializeField]
    private Text nameText = null;

    [SerializeField]
    private Text possesionBoxText = null;

    [SerializeField]
    private Image elementImage = null;

    [SerializeField]
    private GameObject charmObject = null;

    [SerializeField]
    private Text charmText = null;

    [SerializeField]
    private Image shopBack = null;

    [SerializeField]
    private GameObject soldOutObject = null;

    //--------ShopNode--------//
    [SerializeField]
    private GameObject lockObject = null;

    [SerializeField]
    private Text lockText = null;

    //--------ShopNode--------//
    [SerializeField]
    private Image lockImage = null;

    //共通
    private int selectCount = 0;
    /// <summary>
    /// Owned count passed in by the last Initialize call.
    /// </summary>
    private int possesion = 0;
    /// <summary>
    /// Cap on owned plus selected: MaxPossesionWallAndFloor for Interior, MaxPossesionBuilding
    /// otherwise. Only InitializeShop sets it.
    /// </summary>
    private int maxNum = 0;

    [SerializeField]
    private Image putObject = null;

    [SerializeField]
    private GameObject favoriteObject = null;

    public MstBuilding mstBuilding { get; set; }

    private MstData.BuildingCategory category;
    /// <summary>
    /// Set by InitializeBox. It decides whether the box view and ClickNode use the saved placement
    /// state or the contest theme's selection.
    /// </summary>
    private bool isContest = false;

    public void InitializeShop(MstBuilding mstBuilding, int possesion, MstData.BuildingCategory category)
    {
        this.category = category;
        this.mstBuilding = mstBuilding;
        this.possesion = possesion;
        shopObject.SetActive(true);
        boxObject.SetActive(false);

        InitializeCommon(mstBuilding);
        // The charm badge appears only for a positive charm value.
        charmObject.SetActive(mstBuilding.charm > 0);
        if (charmObject.activeSelf)
        {
            charmText.text = mstBuilding.charm.ToString();
        }

        if (category != MstData.BuildingCategory.Interior)
        {
            maxNum = MstData.MaxPossesionBuilding;
        }
        else
        {
            maxNum = MstData.MaxPossesionWallAndFloor;
        }
        possesionShopText.text = possesion.ToString() + "/" + maxNum.ToString();

        selectCount = 0;
        selectText.text = selectCount.ToString();

        shopBack.sprite = SpriteAtlasHolder.Instance.GetUISprite(normalBack);

        elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

        // An Interior item already owned counts as sold out, so the shop offers it only while none
        // is owned.
        soldOutObject.SetActive(category == MstData.BuildingCategory.Interior && possesion > 0);
        // Lock reasons are checked in order and the first match wins. First, possession at or
        // above maxNum. Then, for Interior, a release level whose puzzle rank is 0. Then, for
        // other categories, a release level whose contest rank is 0. A releaseLv of 0 means there
        // is no level lock.
        if (soldOutObject.activeSelf == false)
        {
            if (possesion >= maxNum)
            {
                lockObject.SetActive(true);
                lockText.text = Localization.GetText("t419");
                lockImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("Putmenu_icon_4");
            }
            else if (category == MstData.BuildingCategory.Interior && mstBuilding.releaseLv > 0 && SaveData.Instance.GetPuzzleRank(mstBuilding.releaseLv) == 0)
            {
                lockObject.SetActive(true);
                lockText.text = Localization.GetText("t421") + mstBuilding.releaseLv.ToString() + "\n" + Localization.GetText("t418");
                lockImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_puzzle");
            }
            else if (category != MstData.BuildingCategory.Interior && mstBuilding.releaseLv > 0 && SaveData.Instance.GetContestRank(mstBuilding.releaseLv) == 0)
            {
                lockObject.SetActive(true);
                lockText.text = Localization.GetText("t421") + mstBuilding.releaseLv.ToString() + "\n" + Localization.GetText("t418");
                lockImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_contest");
            }
            else
            {
                lockObject.SetActive(false);
            }
        }
        else
        {
            lockObject.SetActive(false);
        }

        // The price is shown only when the item is neither sold out nor locked.
        priceObject.SetActive(!soldOutObject.activeSelf && !lockObject.activeSelf);
        if (priceObject.activeSelf)
        {
            currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
            priceText.text = mstBuilding.money.ToString();
        }
    }

    /// <summary>
    /// True only for building ids 1, 241 and 243; the category argument is not consulted.
    /// </summary>
    private bool CheckTutorialActive(MstBuilding mstBuilding, MstData.BuildingCategory category)
    {
        return mstBuilding.id == 1 || mstBuilding.id == 241 || mstBuilding.id == 243;
    }

    public void InitializeBox(MstBuilding mstBuilding, int possesion, MstData.BuildingCategory category, bool isContest)
    {
        this.category = category;
        this.mstBuilding = mstBuilding;
        this.possesion = possesion;
        this.isContest = isContest;
        shopObject.SetActive(false);
        boxObject.SetActive(true);

        InitializeCommon(mstBuilding);
        nameText.text = Localization.GetText(mstBuilding.name);
        if (isContest == false)
        {
            // Owned count minus those in the UseFlag.Get state, shown as "that/owned". For
            // example, 5 owned with 2 in Get shows "3/5".
            int putNum = possesion - SaveData.Instance.GetBuildingNum(mstBuilding.id, UseFlag.Get);
            possesionBoxText.text = putNum.ToString() + "/" + possesion.ToString();
        }
        else
        {
            int putNum = 0;
            if (category != MstData.BuildingCategory.Interior)
            {
                // Non-Interior items show how many of this id the contest theme window has
                // selected.
                putNum = inventoryWindow.contestThemeWindow.GetSelectBuildingNum(mstBuilding.id);
            }
            else
            {
                // Interior types 1 and 2 compare against the theme's chosen wall and floor, so
                // they show 1 or 0; other types stay at 0.
                if (mstBuilding.type == 1)
                {
                    putNum = inventoryWindow.contestThemeWindow.selectWall == mstBuilding ? 1 : 0;
                }
                else if (mstBuilding.type == 2)
                {
                    putNum = inventoryWindow.contestThemeWindow.selectFloor == mstBuilding ? 1 : 0;
                }
            }
            possesionBoxText.text = putNum.ToString() + "/" + possesion.ToString();
        }

        elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

        if (soldOutObject != null)
        {
            soldOutObject.SetActive(false);
        }

        if (category == MstData.BuildingCategory.Interior)
        {
            List<UserBuildingData> userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuilding.id);
            // Needs exactly one saved record. Otherwise it returns before touching favoriteObject
            // and putObject, which keep their previous state.
            if (userBuildingList == null || userBuildingList.Count != 1)
            {
                return;
            }
            UserBuildingData userBuilding = userBuildingList[0];
            favoriteObject.SetActive(userBuilding.favorite == 1);

            if (isContest == false)
            {
                // The put icon shows only for the Normal and Only flags; its sprite name uses
                // useFlag + 1.
                putObject.gameObject.SetActive(
                    userBuilding.useFlag == (int)UseFlag.Normal ||
                    userBuilding.useFlag == (int)UseFlag.Only);
                if (putObject.gameObject.activeSelf)
                {
                    putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag + 1).ToString());
                }
            }
            else
            {
                if (mstBuilding.type == 1)
                {
                    // In contest mode the check mark replaces the put icon and shows only on the
                    // currently chosen wall or floor.
                    putObject.gameObject.SetActive(inventoryWindow.contestThemeWindow.selectWall == mstBuilding);
                }
                else if (mstBuilding.type == 2)
                {
                    putObject.gameObject.SetActive(inventoryWindow.contestThemeWindow.selectFloor == mstBuilding);
                }
                if (putObject.gameObject.activeSelf)
                {
                    putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("check_1");
                }
            }
        }
        else
        {
            // Non-Interior rows never show the put or favorite markers.
            putObject.gameObject.SetActive(false);
            favoriteObject.SetActive(false);
        }
    }

    private void InitializeCommon(MstBuilding mstBuilding)
    {
        // Every item image gets the same shop icon.
        Sprite sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        for (int i = 0, max = itemImages.Length; i < max; i++)
        {
            itemImages[i].sprite = sprite;
        }

        for (int i = 0, max = starObjects.Length; i < max; i++)
        {
            // Shows the first rare stars: rare 3 with five star objects shows three.
            starObjects[i].SetActive(i < mstBuilding.rare);
        }
    }

    /// <summary>
    /// Toggles between 0 and 1 selected, and clears any larger count back to 0.
    /// </summary>
    public void ClickShopNode()
    {
        if (selectCount == 0)
        {
            ClickPlus(1);
        }
        else
        {
            ClickPlus(-selectCount);
        }
    }

    public void ClickNode()
    {
        // Non-Interior clicks always reach InventoryWindow. Interior clicks are dropped outside
        // contest unless the single record is in the UseFlag.Get state. In contest they are
        // dropped when the item is already the chosen wall (type 1) or floor (any other type).
        if (category == MstData.BuildingCategory.Interior)
        {
            if (isContest == false)
            {
                List<UserBuildingData> userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuilding.id);
                if (userBuildingList == null || userBuildingList.Count != 1)
                {
                    return;
                }
                UserBuildingData userBuilding = userBuildingList[0];
                if (userBuilding.useFlag != (int)UseFlag.Get)
                {
                    return;
                }
            }
            else
            {
                if (mstBuilding.type == 1)
                {
                    if (inventoryWindow.contestThemeWindow.selectWall == mstBuilding)
                    {
                        return;
                    }
                }
                else
                {
                    if (inventoryWindow.contestThemeWindow.selectFloor == mstBuilding)
                    {
                        return;
                    }
                }
            }
        }

        inventoryWindow.ClickNode(mstBuilding);
    }

    /// <summary>
    /// A long press flips favorite between 0 and 1 on the record object itself, then redraws with
    /// the stored arguments. Only Interior items with exactly one record react.
    /// </summary>
    public void PressNode()
    {
        if (category == MstData.BuildingCategory.Interior)
        {
            List<UserBuildingData> userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuilding.id);
            if (userBuildingList == null || userBuildingList.Count != 1)
            {
                return;
            }
            UserBuildingData userBuilding = userBuildingList[0];
            userBuilding.favorite = userBuilding.favorite == 1 ? 0 : 1;
            InitializeBox(mstBuilding, possesion, category, isContest);
        }
    }

    public void ClickInfo()
    {
        // Info is not opened while the main tutorial is running.
        if (MainTutorial.IsTutorial == false)
        {
            inventoryWindow.ClickInfo(mstBuilding, selectCount);
        }
    }

    public void ClickPlus(int add)
    {
        ClickPlus(add, true);
    }

    /// <summary>
    /// Clamps to 0 first, then to the room left under maxNum. Owning 3 of 5 with 1 selected, adding
    /// 5 gives 6, which is cut to 2; the text then shows "5/5" in red.
    /// </summary>
    public void ClickPlus(int add, bool updateList)
    {
        selectCount += add;
        if (selectCount < 0)
        {
            selectCount = 0;
        }
        if (selectCount + possesion > maxNum)
        {
            selectCount = maxNum - possesion;
        }

        selectText.text = selectCount.ToString();
        string possesionTxt = (possesion + selectCount).ToString();
        // The total turns red whenever something is selected.
        if (selectCount > 0)
        {
            possesionTxt = "<color=#FF3A3AFF>" + possesionTxt + "</color>";
        }
        possesionShopText.text = possesionTxt + "/" + maxNum.ToString();

        shopBack.sprite = SpriteAtlasHolder.Instance.GetUISprite((selectCount > 0) ? selectBack : normalBack);

        // Passing false redraws only this row, without reporting to InventoryWindow.
        if (updateList)
        {
            inventoryWindow.ClickPlus(mstBuilding, selectCount);
        }
    }
}
