/*
 * Runs the toy polishing flow: the player picks a base toy or piece of furniture, chooses owned
 * copies sharing its itemId as materials, confirms, and the base gains charm while the materials
 * are given up. The base lives in mstBuilding and userBuilding, and the chosen material nodes live
 * in selectMaterialList. InitializePolish redraws the main panel from that state and is called
 * after every change. The selection lists reuse pooled ToyPolishNode clones, and charm is capped
 * at 50 both in previews and when applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ToyPolishWindow : MonoBehaviour
{
    [Header("エラー")]
    [SerializeField]
    private Window errorWindow = null;

    [Header("磨きウィンドウ")]
    [SerializeField]
    private Window polishWindow = null;

    [SerializeField]
    private Image[] selectToyImages = null;
    [SerializeField]
    private Text selectToyNameText = null;
    [SerializeField]
    private Text[] selectToyBeforeTexts = null;
    [SerializeField]
    private Text[] selectToyAfterTexts = null;

    [SerializeField]
    private GameObject upObject = null;

    [SerializeField]
    private GameObject[] maxObjects = null;

    [SerializeField]
    private GameObject grownObject = null;

    [SerializeField]
    private Text grownText = null;

    /// <summary>
    /// These are the fixed material slots, and their count is also the maximum number of materials.
    /// </summary>
    [SerializeField]
    private ToyPolishNode[] selectToyNodes =null;


    [Header("強化するおもちゃを選択")]
    [SerializeField]
    private Window selectBaseWindow = null;

    [SerializeField]
    private ToyPolishNode selectBaseNodeBase = null;

    [Header("素材を選択")]
    [SerializeField]
    private Window selectMaterialWindow = null;

    [SerializeField]
    private ToyPolishNode selectMaterialNodeBase = null;

    [SerializeField]
    private Text selectNumText = null;


    [Header("確認")]
    [SerializeField]
    private Window confirmWindow = null;

    [SerializeField]
    private ToyPolishNode confirmNodeBase = null;


    [Header("リザルト")]
    [SerializeField]
    private Window resultWindow = null;

    [SerializeField]
    private Text resultToyBeforeText = null;

    [SerializeField]
    private Text resultToyAfterText = null;


    [Header("ヘルプ")]
    [SerializeField]
    private HelpWindow helpWindow = null;


    private MstBuilding mstBuilding = null;
    private UserBuildingData userBuilding = null;

    private List<ToyPolishNode> selectBaseNodeList = new List<ToyPolishNode>();
    private List<ToyPolishNode> selectMaterialNodeList = new List<ToyPolishNode>();

    /// <summary>
    /// Holds nodes from selectMaterialNodeList itself, so Contains and Remove match by node.
    /// </summary>
    private List<ToyPolishNode> selectMaterialList = new List<ToyPolishNode>();

    private List<ToyPolishNode> confirmNodeList = new List<ToyPolishNode>();

    /// <summary>ウィンドウを開く</summary>
    public void Open()
    {
        //すべてのチュートリアルが完了していない場合は開けない
        if (!ContestTutorial.IsEnd || !StudioTutorial.IsEnd)
        {
            // Polishing is locked until both the contest and studio tutorials are finished, and
            // only the error window opens.
            errorWindow.openFlag = true;
            return;
        }

        // Every open starts from an empty selection; materials are cleared too because their gains
        // depend on the base.
        mstBuilding = null;
        userBuilding = null;
        selectMaterialList.Clear();
        InitializePolish();

        polishWindow.openFlag = true;
    }

    private void InitializePolish()
    {
        var isSelect = mstBuilding != null;

        for (int i = 0, count = selectToyImages.Length; i < count; i++)
        {
            selectToyImages[i].gameObject.SetActive(mstBuilding != null);
        }
        if (isSelect)
        {
            var icon = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
            for (int i = 0, count = selectToyImages.Length; i < count; i++)
            {
                selectToyImages[i].sprite = icon;
            }
        }
        selectToyNameText.text = mstBuilding == null ? "--------" : Localization.GetText(mstBuilding.name);
        for (int i = 0, count = selectToyBeforeTexts.Length; i < count; i++)
        {
            selectToyBeforeTexts[i].text = (mstBuilding == null || userBuilding == null) ? "--" : (mstBuilding.charm + userBuilding.charm).ToString();
        }
        SetAfterTexts();

        // The up marker shows whenever at least one material is chosen.
        upObject.SetActive(selectMaterialList.Count > 0);
        for (int i = 0, count = maxObjects.Length; i < count; i++)
        {
            maxObjects[i].SetActive(userBuilding != null && userBuilding.charm >= MstData.MaxCharm);
        }
        // The growth label appears while no base is chosen or the base is still under 50.
        grownObject.SetActive(userBuilding == null || userBuilding.charm < MstData.MaxCharm);
        if (userBuilding != null)
        {
            var add = GetPolishAddValue();
            // The shown gain is clipped to the room left: charm 42 with a summed gain of 12 shows
            // "+8".
            if (add >= MstData.MaxCharm - userBuilding.charm)
            {
                add = MstData.MaxCharm - userBuilding.charm;
            }
            grownText.text = add > 0 ? "+" + add.ToString() : string.Empty;
        }
        else
        {
            grownText.text = string.Empty;
        }

        SetSelectToyNodes();
    }

    public void ClickSelectBase()
    {
        var buildingBaseList = new List<MstBuilding>();
        buildingBaseList.AddRange(MstData.GetMstBuildingFromCategory(MstData.BuildingCategory.Toy));
        buildingBaseList.AddRange(MstData.GetMstBuildingFromCategory(MstData.BuildingCategory.Furniture));
        // Sorted by ascending id, so entries appear grouped by master in id order; equal ids
        // compare as 0.
        buildingBaseList.Sort((a, b) => {
            if(a.id < b.id)
            {
                return -1;
            }
            else if(a.id > b.id)
            {
                return 1;
            }
            return 0;
        });

        var nodeIndex = 0;
        // The template is shown while clones are made and hidden again once the pool is filled, so
        // it never appears as an entry itself.
        selectBaseNodeBase.gameObject.SetActive(true);
        for (int i = 0, count = buildingBaseList.Count; i < count; i++)
        {
            // Each master may have several owned copies, and each copy gets its own entry.
            var buildingList = SaveData.Instance.GetUserBuildingDataList(buildingBaseList[i].id);
            if(buildingList.Count == 0)
            {
                continue;
            }
            for (int j = 0, countB = buildingList.Count; j < countB; j++)
            {
                if(buildingList[j].useFlag == (int)UseFlag.Relinquish)
                {
                    continue;
                }
                // nodeIndex counts the entries filled so far; a clone is made only when the pool has
                // no entry at that index, so later opens reuse earlier clones.
                if(selectBaseNodeList.Count <= nodeIndex)
                {
                    var node = Instantiate(selectBaseNodeBase);
                    node.transform.SetParent(selectBaseNodeBase.transform.parent, false);
                    selectBaseNodeList.Add(node);
                }
                // The entry is marked selected only when it holds the current base's master object
                // and the same user record.
                selectBaseNodeList[nodeIndex].InitializeSelectBase(buildingBaseList[i], buildingList[j], mstBuilding == buildingBaseList[i] && userBuilding == buildingList[j]);
                selectBaseNodeList[nodeIndex].gameObject.SetActive(true);
                nodeIndex++;
            }
        }
        // Pooled entries left over from a larger earlier list are hidden rather than destroyed.
        for (int i = nodeIndex, count = selectBaseNodeList.Count; i < count; i++)
        {
            selectBaseNodeList[i].gameObject.SetActive(false);
        }
        selectBaseNodeBase.gameObject.SetActive(false);

        selectBaseWindow.openFlag = true;
    }

    public void ClickSelectBaseNode(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        // Switching to a different base discards the chosen materials, since their gains were
        // computed for the old base; picking the same base again keeps them.
        if(this.mstBuilding != mstBuilding || this.userBuilding != userBuilding)
        {
            selectMaterialList.Clear();
        }
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        InitializePolish();
        selectBaseWindow.openFlag = false;
    }

    public void ClickSelectMaterial()
    {
        // Materials can be listed only after a base is chosen, and SetSelectMaterialInfo also
        // reads userBuilding.charm.
        if(mstBuilding == null || userBuilding == null)
        {
            return;
        }

        var buildingBaseList = new List<MstBuilding>();
        buildingBaseList.AddRange(MstData.GetMstBuildingFromCategory(MstData.BuildingCategory.Toy));
        buildingBaseList.AddRange(MstData.GetMstBuildingFromCategory(MstData.BuildingCategory.Furniture));
        buildingBaseList.Sort((a, b) => {
            if (a.id < b.id)
            {
                return -1;
            }
            else if (a.id > b.id)
            {
                return 1;
            }
            return 0;
        });

        var nodeIndex = 0;
        selectMaterialNodeBase.gameObject.SetActive(true);
        for (int i = 0, count = buildingBaseList.Count; i < count; i++)
        {
            // Only masters with the base's itemId qualify as materials.
            if(mstBuilding.itemId != buildingBaseList[i].itemId)
            {
                continue;
            }
            var buildingList = SaveData.Instance.GetUserBuildingDataList(buildingBaseList[i].id);
            if (buildingList.Count == 0)
            {
                continue;
            }
            for (int j = 0, countB = buildingList.Count; j < countB; j++)
            {
                // The base's own record is skipped so it cannot be consumed into itself.
                if (buildingList[j].useFlag == (int)UseFlag.Relinquish || buildingList[j] == userBuilding)
                {
                    continue;
                }
                if (selectMaterialNodeList.Count <= nodeIndex)
                {
                    var node = Instantiate(selectMaterialNodeBase);
                    node.transform.SetParent(selectMaterialNodeBase.transform.parent, false);
                    selectMaterialNodeList.Add(node);
                }
                selectMaterialNodeList[nodeIndex].InitializeSelectMaterial(buildingBaseList[i], buildingList[j], mstBuilding);
                selectMaterialNodeList[nodeIndex].gameObject.SetActive(true);
                nodeIndex++;
            }
        }
        for (int i = nodeIndex, count = selectMaterialNodeList.Count; i < count; i++)
        {
            selectMaterialNodeList[i].gameObject.SetActive(false);
        }
        selectMaterialNodeBase.gameObject.SetActive(false);

        SetSelectMaterialInfo();
        selectMaterialWindow.openFlag = true;
    }

    public void ClickSelectMaterialNode(ToyPolishNode node)
    {
        // node.isSelect is kept in step with the list by SetSelectMaterialInfo, so it decides
        // whether the click removes or adds.
        if (node.isSelect)
        {
            selectMaterialList.Remove(node);
        }
        else
        {
            // Adding is refused when every slot is filled or the current summed gain is already 50
            // or more; removing is always allowed.
            if(selectMaterialList.Count >= selectToyNodes.Length)
            {
                return;
            }
            var addValue = GetPolishAddValue();
            if (addValue >= MstData.MaxCharm)
            {
                return;
            }
            selectMaterialList.Add(node);
        }
        // Both the list markers and the main panel are redrawn after each toggle.
        SetSelectMaterialInfo();
        InitializePolish();
    }

    private void SetSelectToyNodes()
    {
        for (int i = 0, count = selectToyNodes.Length; i < count; i++)
        {
            if(selectMaterialList.Count > i)
            {
                selectToyNodes[i].InitializeSelectMaterial(selectMaterialList[i].mstBuilding, selectMaterialList[i].userBuilding, mstBuilding);
            }
            else
            {
                // Unused slots are reset with null records, which gives them a zero gain.
                selectToyNodes[i].InitializeSelectMaterial(null, null, null);
            }
        }
    }

    private void SetAfterTexts()
    {
        var add = GetPolishAddValue();
        if (add > 0 && userBuilding != null && mstBuilding != null)
        {
            // Preview example: with polished charm 42, a gain of 12 and master charm 30, 54 is
            // capped to 50 and the after text shows 80.
            add += userBuilding.charm;
            if(add >= MstData.MaxCharm)
            {
                add = MstData.MaxCharm;
            }
            for (int i = 0, count = selectToyAfterTexts.Length; i < count; i++)
            {
                selectToyAfterTexts[i].text = (add + mstBuilding.charm).ToString();
            }
        }
        else
        {
            for (int i = 0, count = selectToyAfterTexts.Length; i < count; i++)
            {
                selectToyAfterTexts[i].text = "--";
            }
        }
    }

    private void SetSelectMaterialInfo()
    {
        var addValue = GetPolishAddValue();
        for (int i = 0, count = selectMaterialNodeList.Count; i < count; i++)
        {
            selectMaterialNodeList[i].SetSelect(selectMaterialList.Contains(selectMaterialNodeList[i]));
            // Unselected entries show max once the base's charm plus the current gain reaches 50.
            // They are filtered when that happens or when every slot is full. Selected entries
            // never get either marker, so they can still be removed.
            selectMaterialNodeList[i].SetMax((addValue + userBuilding.charm >= MstData.MaxCharm) && !selectMaterialList.Contains(selectMaterialNodeList[i]));
            selectMaterialNodeList[i].SetFilter(((addValue + userBuilding.charm >= MstData.MaxCharm) || selectMaterialList.Count >= selectToyNodes.Length) && !selectMaterialList.Contains(selectMaterialNodeList[i]));
        }

        // Shows the count as chosen over slots, for example 2/5.
        selectNumText.text = selectMaterialList.Count.ToString() + "/" + selectToyNodes.Length.ToString();
    }

    /// <summary>現在の磨き値合計を取得</summary>
    private int GetPolishAddValue()
    {
        var addValue = 0;
        for (int i = 0, iCount = selectMaterialList.Count; i < iCount; i++)
        {
            // Each node computes its own gain against the base it was initialized with.
            addValue += selectMaterialList[i].GetPolishAddValue();
        }
        return addValue;
    }

    public void OpenConfirm()
    {
        if(selectMaterialList.Count == 0)
        {
            return;
        }
        confirmNodeBase.gameObject.SetActive(true);
        for (int i = 0, count = selectMaterialList.Count; i < count; i++)
        {
            // Confirm entries are pooled the same way as the selection lists and are indexed
            // directly by material position.
            if (confirmNodeList.Count <= i)
            {
                var node = Instantiate(confirmNodeBase);
                node.transform.SetParent(confirmNodeBase.transform.parent, false);
                confirmNodeList.Add(node);
            }
            confirmNodeList[i].InitializeSelectMaterial(selectMaterialList[i].mstBuilding, selectMaterialList[i].userBuilding, mstBuilding);
            confirmNodeList[i].gameObject.SetActive(true);
        }
        for (int i = selectMaterialList.Count, count = confirmNodeList.Count; i < count; i++)
        {
            confirmNodeList[i].gameObject.SetActive(false);
        }
        confirmNodeBase.gameObject.SetActive(false);

        confirmWindow.openFlag = true;
    }

    public void ClickExecutePolish()
    {
        if(selectMaterialList.Count == 0)
        {
            return;
        }

        // The before text is captured first because charm is changed below.
        resultToyBeforeText.text = (mstBuilding.charm + userBuilding.charm).ToString();

        // The polish count is recorded for the base's element together with the number of
        // materials used.
        SaveData.Instance.AddPolishCount(mstBuilding.element, selectMaterialList.Count);
        // The gain must be summed before the materials are relinquished and the list is cleared,
        // because it reads selectMaterialList.
        var addValue = GetPolishAddValue();
        userBuilding.charm += addValue;
        // Charm is clamped to 50 after adding, so any gain beyond the cap is not kept.
        if (userBuilding.charm > MstData.MaxCharm)
        {
            userBuilding.charm = MstData.MaxCharm;
        }
        for (int i = 0, count = selectMaterialList.Count; i < count; i++)
        {
            SaveData.Instance.RelinquishBuilding(selectMaterialList[i].userBuilding);
        }

        // Clearing before InitializePolish leaves the panel showing the same base with no
        // materials and its new charm.
        selectMaterialList.Clear();
        resultToyAfterText.text = (mstBuilding.charm + userBuilding.charm).ToString();
        InitializePolish();

        confirmWindow.openFlag = false;
        resultWindow.openFlag = true;
    }

    public void OpenHelp()
    {
        helpWindow.ClickNode(13);
    }
}
