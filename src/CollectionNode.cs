/*
 * One building tile in the collection list. Initialize shows the building's shop icon and element
 * icon, plus a lock unless the save data says it was obtained. Click sends the stored building to
 * CollectionWindow.ClickInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionNode : MonoBehaviour
{
    MstBuilding mstBuilding = null;

    #region SerializeField
    [SerializeField]
    CollectionWindow collectionWindow = null;

    [SerializeField]
    Image iconImage = null;
    [SerializeField]
    Image elementImage = null;
    [SerializeField]
    GameObject lockObject = null;
    #endregion

    public void Initialize(MstBuilding mstBuilding)
    {
        this.mstBuilding = mstBuilding;

        //アイコンを設定
        iconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);

        //属性アイコンを設定
        elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

        //ロック画像を表示
        lockObject.SetActive(!SaveData.Instance.HaveObtainedBuilding(mstBuilding.id));
    }

    public void Click()
    {
        // Locked buildings are not blocked here; the stored entry is passed either way.
        collectionWindow.ClickInfo(mstBuilding);
    }
}
