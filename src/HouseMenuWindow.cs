/*
 * Menu buttons, each opening one window through its public entry point. OpenCouplingHelp skips the
 * help list and calls HelpWindow.ClickNode with category 5, which in HelpList is a single page
 * showing image 8.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseMenuWindow : MonoBehaviour
{
    [SerializeField]
    private CatVisualDictionaryWindow catVisualDictionaryWindow = null;

    [SerializeField]
    private ProfileWindow profileWindow = null;

    [SerializeField]
    private FriendWindow friendWindow = null;

    [SerializeField]
    private ToyPolishWindow toyPolishWindow = null;

    [SerializeField]
    private CouplingWindow couplingWindow = null;

    [SerializeField]
    private NewsManager newsManager = null;

    [SerializeField]
    private HelpWindow helpWindow = null;

    public void ClickCatWindow()
    {
        catVisualDictionaryWindow.OpenAllList(false);
    }

    public void ClickProfileWindow()
    {
        profileWindow.OpenUserProfile();
    }

    public void ClickFriendWindow()
    {
        friendWindow.OpenFriendList();
    }

    public void ClickToyPolishWindow()
    {
        toyPolishWindow.Open();
    }

    public void ClickCouplingWindow()
    {
        couplingWindow.Open();
    }

    public void ClickNewsManager()
    {
        newsManager.Open();
    }

    public void ClickHelpWindow()
    {
        helpWindow.Open();
    }

    public void OpenCouplingHelp()
    {
        helpWindow.ClickNode(5);
    }
}
