/*
 * Filter button for one building type. Initialize picks the sprite "type_icon_{category}_{type}"
 * and the selection marker, and Click passes the type to clickAction when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTypeNode : MonoBehaviour
{
    [SerializeField]
    private Image typeImage = null;

    [SerializeField]
    private GameObject selectObject = null;

    public int type { get; private set; }

    public System.Action<int> clickAction;

    public void Initialize(int category, int type, bool isSelect)
    {
        this.type = type;
        typeImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("type_icon_" + category.ToString() + "_" + type.ToString());
        selectObject.SetActive(isSelect);
    }

    public void Click()
    {
        if (clickAction != null)
        {
            clickAction(type);
        }
    }
}
