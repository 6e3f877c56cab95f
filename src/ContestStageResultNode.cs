/*
 * Animates one item's entry on the contest result screen. An Initialize method sets the icon,
 * target scale and charm value, shrinks the icon to zero and hides the text. StartAnimation then
 * pops the icon in over 0.5 s, hands the value to middleAction, fades the text in over 0.25 s and
 * waits 0.5 s. Finally it sets isFinish and calls finishAction. SetAction supplies both callbacks,
 * and either may be null.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ContestStageResultNode : MonoBehaviour
{
    [SerializeField]
    Image itemImage;
    [SerializeField]
    Text valueText;
    int value;

    const float moveY = 30f;

    Action<int> middleAction;
    Action finishAction;
    float animCount;
    float targetScale = 1f;

    public bool isFinish { get; private set; }

    public void SetAction(Action<int> middleAction, Action finishAction)
    {
        this.middleAction = middleAction;
        this.finishAction = finishAction;
    }

    public void InitializeCat(MstCat mstCat, int exp, int size)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        // Size 0 is drawn at full scale and any other size at 0.75, the same rule the stage node
        // uses.
        targetScale = (size == 0) ? 1f : 0.75f;
        var mstLevel = MstData.GetMstLevelFromExp(exp);
        value = mstLevel.charm;
        valueText.text = "+" + value;

        InitializeCommon();
    }

    public void InitializeToy(MstBuilding mstBuilding, int charm)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        // A toy's value adds the passed charm to the master charm, e.g. 10 + 5 shows "+15".
        value = mstBuilding.charm + charm;
        valueText.text = "+" + value;
        InitializeCommon();
    }

    public void InitializeBack(MstBuilding mstBuilding)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        // Background items count for nothing and show no value text.
        value = 0;
        valueText.text = string.Empty;

        InitializeCommon();
    }

    void InitializeCommon()
    {
        // Resets the timer and the flag so a node can be initialized and animated again.
        isFinish = false;
        animCount = 0f;
        itemImage.transform.SetLocalScale(0f);
        valueText.ChangeAlpha(0f);
    }

    public void StartAnimation()
    {
        StartCoroutine(UpdateAnimation());
    }
    IEnumerator UpdateAnimation()
    {
        //拡大・middleAction
        while (animCount < 0.5f)
        {
            animCount += Time.deltaTime;
            itemImage.transform.SetLocalScale(Ease.OutBack(0f, targetScale, (animCount / 0.5f)));
            yield return null;
        }
        // The loop can overshoot 0.5 s on its last frame, so the final scale is set exactly;
        // animCount is then reused for the fade.
        itemImage.transform.SetLocalScale(targetScale);
        middleAction?.Invoke(value);
        animCount = 0f;

        //値フェードイン
        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;
            valueText.ChangeAlpha(Mathf.Lerp(0f, 1f, animCount / 0.25f));
            yield return null;
        }
        valueText.ChangeAlpha(1f);
        yield return new WaitForSeconds(0.5f);

        isFinish = true;
        finishAction?.Invoke();
    }
}
