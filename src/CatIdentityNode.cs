/*
 * One cat entry shared by the cat dictionary and the coupling list. It keeps the master and owned
 * cat data, shows icon, level and a marker icon, and in Update refreshes the name and the child
 * timer every frame. Clicks and long presses are passed to clickAction, pressAction and
 * warningAction, which the owner sets. Click first screens out cats that may not be chosen in the
 * current mode and reports a localization key instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CatIdentityNode : MonoBehaviour
{
    [SerializeField] private CatVisualDictionaryWindow catVisualDictionaryWindow;
    [SerializeField] private Image catImage;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;
    [SerializeField] private Image putObject;
    [SerializeField] private GameObject favoriteObject;
    [SerializeField] private GameObject babyObject;
    [SerializeField] private GameObject timerObject;
    [SerializeField] private Text timerText;
    [SerializeField] private GameObject noticeObject;

    public MstCat mstCat { get; private set; }
    public UserCatData userCat { get; private set; }
    /// <summary>
    /// Receives a localization key when a click is refused.
    /// </summary>
    public Action<string> warningAction;
    public Action<MstCat, UserCatData> clickAction;
    public Action<MstCat, UserCatData> pressAction;

    /// <summary>
    /// Each flag is set by its matching initializer, and Click reads both to pick the refusal rule.
    /// </summary>
    private bool isContest;
    private bool isCoupling;

    public void InitializeDictionary(MstCat mstCat, UserCatData userCat, Sprite sp, bool selectFavorite, bool isContest)
    {
        this.mstCat = mstCat;
        this.userCat = userCat;
        this.isContest = isContest;
        
        catImage.sprite = sp;
        catImage.transform.SetLocalScale(userCat.size == 0 ? 1f : 0.75f);
        // Level is derived from the accumulated stroke count through the level table; it is not
        // stored on the cat.
        var mstLv = MstData.GetMstLevelFromExp(userCat.stroke);
        levelText.text = "Lv." + mstLv.level;
        if (!isContest)
        {
            // Outside contests the marker appears for cats placed in House or Studio, or fused.
            // For a fused cat the coupling icon takes priority over a placement icon.
            putObject.gameObject.SetActive(userCat.useFlag == (int)UseFlag.House || userCat.useFlag == (int)UseFlag.Studio || userCat.mix == (int)MixType.Fusion);
            if (putObject.gameObject.activeSelf)
                putObject.sprite = userCat.mix == (int)MixType.Fusion
                    ? SpriteAtlasHolder.Instance.GetUISprite("coupling_icon")
                    : SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userCat.useFlag + 1));
        }
        else
        {
            // In contest mode the marker is a check for cats the contest theme window has
            // selected, while fused cats still show the coupling icon.
            putObject.gameObject.SetActive(catVisualDictionaryWindow.contestThemeWindow.IsSelectCat(mstCat, userCat)||userCat.mix==(int)MixType.Fusion);
            if (putObject.gameObject.activeSelf)
                putObject.sprite = userCat.mix == (int)MixType.Fusion
                    ? SpriteAtlasHolder.Instance.GetUISprite("coupling_icon")
                    : SpriteAtlasHolder.Instance.GetUISprite("check_1");
        }

        babyObject.SetActive(userCat.mix == (int)MixType.Child);
        // Only child cats get the baby badge and the timer, and Update does its timer work only
        // while this timer object is active.
        timerObject.SetActive(userCat.mix == (int)MixType.Child);
        noticeObject.SetActive(false);
        
        // The favorite star needs both the cat number and the identity to match the saved
        // favorite, and selectFavorite lets the caller hide it entirely.
        favoriteObject.SetActive(mstCat.id==SaveData.Instance.favoriteNo
                                 && userCat.identity==SaveData.Instance.favoriteIdentity
                                 && selectFavorite);
    }

    public void InitializeCoupling(MstCat mstCat, UserCatData userCat, Sprite sp)
    {
        this.mstCat = mstCat;
        this.userCat = userCat;
        isCoupling = true;
        
        catImage.sprite = sp;
        catImage.transform.SetLocalScale(userCat.size == 0 ? 1f : 0.75f);
        var mstLv = MstData.GetMstLevelFromExp(userCat.stroke);
        levelText.text = "Lv." + mstLv.level;
        
        putObject.gameObject.SetActive(userCat.useFlag == (int)UseFlag.House || userCat.useFlag == (int)UseFlag.Studio || userCat.mix == (int)MixType.Fusion);
        if (putObject.gameObject.activeSelf)
            putObject.sprite = userCat.mix == (int)MixType.Fusion
                ? SpriteAtlasHolder.Instance.GetUISprite("coupling_icon")
                : SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userCat.useFlag + 1));

        babyObject.SetActive(userCat.mix == (int)MixType.Child);
        timerObject.SetActive(userCat.mix == (int)MixType.Child);
        noticeObject.SetActive(false);
        
        favoriteObject.SetActive(false);
    }

    private void Update()
    {
        // The name is copied every frame, so a rename shows without re-initializing the node.
        nameText.text = userCat.name;

        if (!timerObject.activeSelf) return;

        //タイマー
        var waitInt = (int) userCat.wait;
        if (waitInt > 0)
        {
            // Wait is cut to whole seconds and shown as hours:minutes:seconds, so 3725 gives
            // 01:02:05. Hours above 99 print more digits.
            timerText.text = (waitInt / 3600).ToString("D2") + ":" + (waitInt % 3600 / 60).ToString("D2") + ":" +
                             (waitInt % 60).ToString("D2");
        }
        else
        {
            // Once wait reaches zero or below, the timer reads FINISH! and the notice mark appears
            // until a later initialize hides it.
            timerText.text = "FINISH!";
            noticeObject.SetActive(true);
        }
    }

    public void SetSelectCoupling(bool active)
    {
        // Cats that are placed or have any mix state keep their own marker, so the selection check
        // applies only to plain unplaced cats.
        if (userCat.useFlag == (int)UseFlag.House || userCat.useFlag == (int)UseFlag.Studio || userCat.mix != (int)MixType.None) return;

        putObject.gameObject.SetActive(active);
        if (putObject.gameObject.activeSelf) putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("check_1");
    }
    
    public void Click()
    {
        // Refused cases are a fused cat, a child cat in contest mode, and a child cat in the
        // coupling list whose wait is still running. A coupling child whose timer has finished
        // passes through.
        if (userCat.mix==(int)MixType.Child&&((isContest || (isCoupling && userCat.wait>0))) || userCat.mix == (int)MixType.Fusion)
        {
            // The key follows the same order: fused first, then contest, otherwise the
            // coupling-timer case.
            if(warningAction!=null) warningAction(userCat.mix == (int)MixType.Fusion ? "t305" : isContest ? "t306" : "t379");
            return;
        }
        
        if(clickAction!=null) clickAction(mstCat, userCat);
    }

    public void Press()
    {
        // Long presses are ignored during the main tutorial.
        if(MainTutorial.IsTutorial)return;
        
        if(pressAction!=null) pressAction(mstCat, userCat);
    }
}
