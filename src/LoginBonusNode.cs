/*
 * Shows one login bonus slot: an item sprite, grayed out with a check mark when already received.
 * StartGetAnimation plays the check mark's arrival and then calls the callback stored by
 * Initialize, so Initialize must run first.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoginBonusNode : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Image itemImage;
	[SerializeField]
	private UnityEngine.UI.Image checkImage;
    private Action finishAction;

    public void Initialize(BuyManager.Item item, bool isReceive, Action finishAction)
	{
        itemImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId);
        itemImage.color = isReceive ? Color.gray : Color.white;
        checkImage.gameObject.SetActive(isReceive);

        this.finishAction = finishAction;
	}
	
	public void StartGetAnimation()
    {
        // Alpha is set to zero before activation so the check does not flash fully visible.
        checkImage.ChangeAlpha(0f);
        checkImage.gameObject.SetActive(true);
        StartCoroutine(UpdateGetAnimation());
    }
    
    private IEnumerator UpdateGetAnimation()
    {
        // After a 0.5 s delay, it fades in and shrinks from double size over 0.5 s using OutQuad.
        yield return new WaitForSeconds(0.5f);
        float animTime = 0.5f;
        float animCount = 0f;

        while (animCount < animTime)
        {
            animCount += Time.deltaTime;

            // アニメーション
            float p = animCount / animTime;

            checkImage.ChangeAlpha(Ease.OutQuad(0f, 1f, p));
            checkImage.transform.SetLocalScale(Ease.OutQuad(2f, 1f, p));
            
            yield return null;
        }

        // 終了
		checkImage.ChangeAlpha(1f);
		checkImage.transform.SetLocalScale(1f);
        // finishAction is optional and runs only after the animation completes.
        if (finishAction != null)
        {
            finishAction();
        }
    }
}
