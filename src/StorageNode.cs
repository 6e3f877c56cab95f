/*
 * Shows one stored building as a list entry: icon, rarity stars, element, charm total, placement
 * badge, favorite mark and lock. Initialize caches the building data and mode flags, then sets
 * every visual from them; ClickNode passes the cached pair to the owning window, and PressNode
 * toggles the favorite and reruns Initialize so the entry redraws. Initialize must run before
 * either handler, since both read the cached fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageNode : MonoBehaviour
{
    [SerializeField]
    private StorageWindow storageWindow = default;
    [SerializeField]
    private Image iconImage = default;
    [SerializeField]
    private GameObject[] starObjects = default;
    [SerializeField]
    private Image elementImage = default;
    [SerializeField]
    private Image putObject = default;
    [SerializeField]
    private GameObject favoriteObject = default;
    [SerializeField]
    private GameObject charmObject = default;
    [SerializeField]
    private Text charmText = default;
    [SerializeField]
    private GameObject lockObject = default;
    [SerializeField]
    private Image putFrameImage = default;

    [SerializeField]
    private Color houseFrameColor = Color.white;
    [SerializeField]
    private Color studioFrameColor = Color.white;
    [SerializeField]
    private Color contestFrameColor = Color.white;

    private MstBuilding mstBuilding = default;
    private UserBuildingData userBuilding = default;

    private bool isSale = default;
    private bool isContest = default;

    public void Initialize(MstBuilding mstBuilding, Sprite sp, UserBuildingData userBuilding, bool isSale, bool isContest)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        this.isSale = isSale;
        this.isContest = isContest;

        iconImage.sprite = sp;

        // Star i is shown only while i is below rare, so rare 3 on five stars shows the first
        // three.
        for (int i = 0, max = starObjects.Length; i < max; i++)
        {
            starObjects[i].SetActive(i < mstBuilding.rare);
        }

        // 属性
        elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

        // おしゃれポイント
        charmObject.SetActive(mstBuilding.category != (int)BuildingCategory.Interior);
        // The shown charm is the master charm plus the user's own charm.
        if (charmObject.activeSelf)
        {
            charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();
        }

        // 配置
        if (!isContest)
        {
            // Only the House and Studio flags count as placed, and each gets its own frame color.
            var isPut = userBuilding.useFlag == (int)UseFlag.House || userBuilding.useFlag == (int)UseFlag.Studio;

            putObject.gameObject.SetActive(isPut);
            putFrameImage.gameObject.SetActive(isPut);
            if (isPut)
            {
                // The icon name is built from useFlag + 1, so each placement kind picks a
                // different sprite.
                putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag + 1).ToString());
                putFrameImage.color = userBuilding.useFlag == (int)UseFlag.House ? houseFrameColor : studioFrameColor;
            }
        }
        else
        {
            // お題配置
            var isPut = false;
            // In contest mode an interior counts as placed only if it is the selected wall (type
            // 1) or the selected floor (type 2); other interior types stay unplaced.
            if (mstBuilding.category == (int)BuildingCategory.Interior)
            {
                if (mstBuilding.type == 1)
                {
                    isPut = storageWindow.contestThemeWindow.selectWall == mstBuilding;
                }
                else if (mstBuilding.type == 2)
                {
                    isPut = storageWindow.contestThemeWindow.selectFloor == mstBuilding;
                }
            }
            else
            {
                isPut = storageWindow.contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding);
            }

            putObject.gameObject.SetActive(isPut);
            putFrameImage.gameObject.SetActive(isPut);
            if (putObject.gameObject.activeSelf)
            {
                putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_contest");
                putFrameImage.color = contestFrameColor;
            }
        }

        // お気に入り
        favoriteObject.SetActive(userBuilding.favorite == 1);

        // The lock appears only in sale mode, and only when the master moneyType is nonzero or the
        // item is a favorite.
        lockObject.SetActive(isSale && (mstBuilding.moneyType != 0 || userBuilding.favorite == 1));
    }

    public void ClickNode()
    {
        storageWindow.ClickIdentityNode(mstBuilding, userBuilding);
    }

    public void PressNode()
    {
        // 1 becomes 0; any other value becomes 1.
        userBuilding.favorite = userBuilding.favorite == 1 ? 0 : 1;
        // Redraws with the current sprite so the favorite mark and the lock match the new state.
        Initialize(mstBuilding, iconImage.sprite, userBuilding, isSale, isContest);
    }
}
