/*
 * Handles owning more cats of one kind than MstData.CatTypeCapacityMax allows. It lists every
 * owned cat sharing a newly obtained cat's catNo and lets the player give one up for one diamond,
 * first removing it from placement if it sits in the current scene's area. As an AutoOpenWindow,
 * Initialize checks whether any kind is over the limit, and OpenWindow opens the list for the last
 * cat of that kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CatSaleWindow : AutoOpenWindow
{
    private bool isHouse;
    [SerializeField] private Window listWindow;
    [SerializeField] private Text salePriceText;
    [SerializeField] private CatPutAwayNode nodeBase;
    private UserCatData autoData;
    private UserCatData newCat;
    private UserCatData userCat;
    private readonly List<CatPutAwayNode> nodeList = new List<CatPutAwayNode>();
    [SerializeField] private Window confirmWindow;
    [SerializeField] private CatPutAwayNode confirmNode;

    public Func<MstCat, UserCatData, bool> placementFunc;
    public UnityEvent finishAction;
    
    public override void Initialize()
    {
        var list = MstData.CatList;
        // isLoadSuccess ends true only when some kind is over the limit.
        isReady = true;
        
        for (int i = 0, n = list.Count; i < n; i++)
        {
            var userCatList = SaveData.Instance.GetUserCatDataFromCatNo(list[i].id);
            // Triggers on more than the max: with a max of 5, owning 6 triggers. The last cat in
            // that list becomes autoData.
            if (userCatList.Count > MstData.CatTypeCapacityMax)
            {
                autoData = userCatList[userCatList.Count - 1];
                isLoadSuccess = true;
                return;
            }
        }

        isLoadSuccess = false;
    }
    
    protected override void OpenWindow()
    {
        Open(autoData);
    }

    void Start()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
    }
    
    public void Open(UserCatData newCat)
    {
        this.newCat = newCat;
        var list = SaveData.Instance.GetUserCatDataFromCatNo(newCat.catNo);

        nodeBase.gameObject.SetActive(true);

        salePriceText.text = "+" + MstData.CatSalePrice;
        
        userCat = null;
        for (int i = 0, n = list.Count; i < n; i++)
        {
            if (nodeList.Count <= i)
            {
                //作成
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                node.clickAction = ClickNode;
                nodeList.Add(node);
            }
            // The second argument gives the newly obtained cat, matched by identity, its new
            // badge.
            nodeList[i].Initialize(list[i], list[i].identity == newCat.identity);
            
            nodeList[i].gameObject.SetActive(true);
        }

        for (int i = list.Count, n = nodeList.Count; i < n; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }

        nodeBase.gameObject.SetActive(false);
        
        listWindow.openFlag = true;
    }

    public void ClickNode(UserCatData userCat)
    {
        this.userCat = userCat;
        for (int i = 0, n = nodeList.Count; i < n; i++)
        {
            var node = nodeList[i];
            if (!node.gameObject.activeSelf) continue;

            node.SetSelect(node.userCat == userCat);
        }
    }

    public void ClickSelect()
    {
        if (userCat == null) return;
            
        // The confirm row shows the chosen cat with the same new-cat flag.
        confirmNode.Initialize(userCat, userCat.identity == newCat.identity);

        confirmWindow.openFlag = true;
    }
    
    public void ClickExecute()
    {
        if (userCat == null) return;
        
        // Only a cat placed in the current scene's area is first taken out through placementFunc,
        // whose result is ignored here.
        if (userCat.useFlag == (int)UseFlag.House && isHouse ||
            userCat.useFlag == (int)UseFlag.Studio && !isHouse)
        {
            //撤去
            if (placementFunc != null)
            {
                var mstCat = MstData.GetMstCat(userCat.catNo);
                placementFunc(mstCat, userCat);
            }
        }

        SaveData.Instance.RelinquishCat(userCat);
        SaveData.Instance.diamond++;

        // finishAction is skipped when the cat given up is the new one itself.
        if (finishAction != null && userCat.identity!=newCat.identity)
        {
            finishAction.Invoke();
        }

        if (autoData != null)
        {
            autoData = null;
            // For an automatic open, this clears autoData and registers Next to run when the list
            // window finishes closing.
            listWindow.closeCompleteEvent.AddListener(() => Next());
        }

        listWindow.openFlag = false;
        confirmWindow.openFlag = false;
    }
}
