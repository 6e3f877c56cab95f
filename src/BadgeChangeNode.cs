/*
 * One badge in BadgeChangeWindow's list: the badge icon, a lock mark while it is not earned and a
 * frame when it is the selected one. A tap on an earned badge of the player's own list selects
 * it through BadgeChangeWindow.ClickNode; a friend's list only shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeChangeNode : MonoBehaviour
{
    [SerializeField] private BadgeChangeWindow badgeChangeWindow;
    [SerializeField] private Image badgeImage;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private GameObject selectObject;

    public int id { get; private set; }
    private bool isLocked;
    private bool isFriend;

    public void InitializeUser(int id, bool isLocked)
    {
        Initialize(id, isLocked, false, SaveData.Instance.selectBadge == id);
    }

    public void InitializeFriend(int id, bool isLocked, bool isSelected)
    {
        Initialize(id, isLocked, true, isSelected);
    }

    private void Initialize(int id, bool isLocked, bool isFriend, bool isSelected)
    {
        this.id = id;
        this.isLocked = isLocked;
        this.isFriend = isFriend;
        badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(id);
        lockObject.SetActive(isLocked);
        SetSelect(isSelected);
    }

    public void SetSelect(bool isSelected)
    {
        selectObject.SetActive(isSelected);
    }

    public void Click()
    {
        if (isLocked || isFriend) return;

        badgeChangeWindow.ClickNode(id);
    }
}
