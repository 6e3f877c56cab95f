/*
 * Shows a level-up popup for a cat when its stroke experience crosses into a higher level. Check
 * derives levels from the old and new stroke totals and opens the window only when the level rose;
 * Open then plays a sound and sends a history record.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatCharmUpWindow : MonoBehaviour
{
    [SerializeField] private Window window;
    [SerializeField] private Image catImage;
    [SerializeField] private Text levelText;
    [SerializeField] private Text charmText;
    
    public void Check(UserCatData userCat, int beforeStroke)
    {
        var beforeMst = MstData.GetMstLevelFromExp(beforeStroke);
        var nextMst = MstData.GetMstLevelFromExp(userCat.stroke);
        if (beforeMst.level < nextMst.level)
        {
            //レベルアップ
            Open(userCat, beforeMst, nextMst);
        }
    }

    private void Open(UserCatData userCat, MstLevel before, MstLevel after)
    {
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(userCat.catNo);
        // Size 0 shows the icon at full scale, and every other size value shows it at 0.75.
        catImage.transform.SetLocalScale(userCat.size == 0 ? 1f : 0.75f);

        levelText.text = "Lv." + after.level;
        // The old charm is shown in colour, followed by an arrow and the new charm, for example
        // 5→8.
        charmText.text = "<color=#DF4D4AFF>" + before.charm + "</color>→" + after.charm;
        
        SoundManager.PlaySe("CityLevelUp", false);
        // Sends the cat number, identity and new level through BuyManager.SendHst.
        BuyManager.SendHst(1004, userCat.catNo, userCat.identity, after.level, 0, 0, 0, 0, 0);
        
        window.openFlag = true;
    }
}
