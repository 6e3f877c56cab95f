/*
 * Lists the cats placed in the current scene's area, House or Studio, lets the player pick one and
 * passes it to placementFunc. A true result closes the window and raises finishAction. While more
 * capacity can still be bought, it also shows the cat count against capacity. Nodes are pooled:
 * the template is active while cloning and surplus copies are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CatPutAwayWindow : MonoBehaviour
{
    [SerializeField] private Window window;
    [SerializeField] private CatPutAwayNode nodeBase;
    [SerializeField] private GameObject limitButtonObject;
    [SerializeField] private Text limitText;

    private bool isHouse;
    private UserCatData userCat;
    private readonly List<CatPutAwayNode> nodeList = new List<CatPutAwayNode>();

    public Func<MstCat, UserCatData, bool> placementFunc;
    public UnityEvent finishAction;
    
    public void Open()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
        // The selection is cleared on every open, so Click does nothing until a node is clicked.
        userCat = null;

        var useFlag = isHouse ? UseFlag.House : UseFlag.Studio;
        
        //猫数制限
        limitButtonObject.SetActive(!CatLimitWindow.IsLimitMax(isHouse));
        // The count is filled only while the buy button shows, that is below the table's top step,
        // giving text such as "3/5".
        if (limitButtonObject.activeSelf)
        {
            var limit = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
            var count = SaveData.Instance.GetUserCatDataFromUseFlag(useFlag).Count;
            limitText.text = count + "/" + limit;
        }

        // Counter indexes the pool separately from the save list, because filtered-out cats get no
        // node.
        var counter = 0;
        var list = SaveData.Instance.UserCat.data;
        nodeBase.gameObject.SetActive(true);
        for (int i = 0, n = list.Count; i < n; i++)
        {
            // Skips cats in the other area and cats with no master entry.
            if (list[i].useFlag != (int)useFlag || MstData.GetMstCat(list[i].catNo)==null) continue;
            if (nodeList.Count <= counter)
            {
                //作成
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                // The click handler is wired once at creation, and reused nodes keep it.
                node.clickAction = ClickNode;
                nodeList.Add(node);
            }
            nodeList[counter].Initialize(list[i]);
            
            nodeList[counter].gameObject.SetActive(true);

            counter++;
        }

        for (int i = counter, n = nodeList.Count; i < n; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
        
        window.openFlag = true;
    }

    public void ClickNode(UserCatData userCat)
    {
        this.userCat = userCat;
        for (int i = 0, n = nodeList.Count; i < n; i++)
        {
            var node = nodeList[i];
            if (!node.gameObject.activeSelf) continue;

            // Compares references, so only the same UserCatData object is marked.
            node.SetSelect(node.userCat == userCat);
        }
    }

    public void Click()
    {
        if (userCat == null) return;

        if (placementFunc != null)
        {
            var mstCat = MstData.GetMstCat(userCat.catNo);
            // The window stays open when placementFunc returns false or is unset.
            if (placementFunc(mstCat, userCat)) Finish();
        }
    }

    public void UpgradeLimit()
    {
        // A capacity upgrade closes the window only while it is open, and then raises finishAction
        // like a placement.
        if(!window.openFlag)return;
        
        Finish();
    }

    private void Finish()
    {
        if (finishAction != null) finishAction.Invoke();

        window.openFlag = false;
    }
}
