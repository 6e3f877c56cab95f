/*
 * One row of the achievement list: the condition text, the progress "now/target", the reward
 * icon and count, a get button while the reward can be claimed and a done mark once claimed.
 * The get button hands the achievement to AchieveManager.FinishAchieve, which pays and rebuilds
 * the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveItem : MonoBehaviour
{
    [SerializeField] private Text conditionText;
    [SerializeField] private Text progressText;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text itemNumText;
    [SerializeField] private GameObject getButton;
    [SerializeField] private GameObject finishObject;

    private AchieveManager achieveManager;
    [System.NonSerialized]
    public AchieveManager.Achieve achieve;

    /// <summary>条件を満たしていて、まだ受け取っていない</summary>
    public bool IsGetAchieve
    {
        get
        {
            return !IsFinish && AchieveManager.GetAchieveConditionNum(achieve.achieveType) >= achieve.conditionNum;
        }
    }

    private bool IsFinish
    {
        get { return achieve.step <= SaveData.Instance.GetAchieveStep(achieve.achieveType); }
    }

    public void Init(AchieveManager achieveManager, AchieveManager.Achieve achieve)
    {
        this.achieveManager = achieveManager;
        this.achieve = achieve;

        int currentNum = AchieveManager.GetAchieveConditionNum(achieve.achieveType);
        conditionText.text = AchieveManager.GetAchieveConditionText(achieve.achieveType);
        progressText.text = Mathf.Min(currentNum, achieve.conditionNum) + "/" + achieve.conditionNum;
        itemImage.sprite = BuyManager.GetSprite(achieve.itemType, achieve.itemId);
        itemNumText.text = "x" + achieve.itemNum;
        getButton.SetActive(IsGetAchieve);
        finishObject.SetActive(IsFinish);
    }

    public void ClickGet()
    {
        if (!IsGetAchieve) return;

        achieveManager.FinishAchieve(achieve);
    }
}
