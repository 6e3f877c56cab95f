/*
 * Shows the saved coin and diamond totals with a counting animation, plus the life count and its
 * refill timer, all read from SaveData.Instance every frame. Each currency keeps a displayed value
 * that moves toward the target by a step. The step is chosen whenever the target changes, so each
 * change finishes in about DispFrame frames. Start seeds the displayed values, so entering the
 * scene shows the totals without counting up. Every update does nothing while SaveData.Instance is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseHeader : MonoBehaviour
{
    [SerializeField]
    private Text coinText = null;

    /// <summary>
    /// Subtracted from the saved amount to get the target; nothing here changes it from 0.
    /// </summary>
    private int minusCoin = 0;
    private int dispCoin = 0;
    /// <summary>
    /// Last target seen. A difference from the new target starts a new step size. It starts at 0,
    /// so the first non-zero target counts as a change.
    /// </summary>
    private int coinNumPrev = 0;
    private int addNumCoin = 0;
    /// <summary>
    /// Frames a count animation aims to take; UpdateLife also uses it as the divisor for minutes
    /// and seconds.
    /// </summary>
    private const int DispFrame = 60;

    [SerializeField]
    private Text diamondText = null;
    private int minusDiamond = 0;
    private int dispDiamond = 0;
    private int diamondNumPrev = 0;
    private int addNumDiamond = 0;

    [SerializeField]
    private Text lifeNumText = null;

    [SerializeField]
    private Text addLifeTimeText = null;

	private void Start ()
    {
        if (SaveData.Instance == null)
        {
            return;
        }

        dispCoin = SaveData.Instance.coin;
        dispDiamond = SaveData.Instance.diamond;
    }

    private void Update()
    {
        UpdateCoin();
        UpdateDiamond();
        UpdateLife();
    }

    private void UpdateCoin()
    {
        if (SaveData.Instance == null)
        {
            return;
        }

        int num = SaveData.Instance.coin - minusCoin;
        bool change = false;
        if (num != coinNumPrev)
        {
            change = true;
            coinNumPrev = num;
        }
        if (dispCoin < num)
        {
            if (change)
            {
                // Spreads the gap over DispFrame frames: going from 0 to 150 steps by 2 and ends
                // after 75 frames. Gaps under 60 divide to 0, which the next check raises to 1, so
                // going from 0 to 30 takes 30 frames.
                addNumCoin = (num - dispCoin) / DispFrame;
            }
            if (addNumCoin <= 0)
            {
                addNumCoin = 1;
            }
            dispCoin += addNumCoin;
            // Clamps so the last step lands exactly on the target instead of overshooting it.
            if (dispCoin > num)
            {
                dispCoin = num;
            }
        }
        else if (dispCoin > num)
        {
            if (change)
            {
                // Counting down works the same way: going from 120 to 0 steps by 2.
                addNumCoin = (dispCoin - num) / DispFrame;
            }
            if (addNumCoin <= 0)
            {
                addNumCoin = 1;
            }
            dispCoin -= addNumCoin;
            if (dispCoin < num)
            {
                dispCoin = num;
            }
        }

        coinText.text = dispCoin.ToString();
    }

    private void UpdateDiamond()
    {
        if (SaveData.Instance == null)
        {
            return;
        }

        // Same scheme as UpdateCoin, with its own set of fields.
        int num = SaveData.Instance.diamond - minusDiamond;
        bool change = false;
        if (num != diamondNumPrev)
        {
            change = true;
            diamondNumPrev = num;
        }
        if (dispDiamond < num)
        {

            if (change)
            {
                addNumDiamond = (num - dispDiamond) / DispFrame;
            }
            if (addNumDiamond <= 0)
            {
                addNumDiamond = 1;
            }
            dispDiamond += addNumDiamond;
            if (dispDiamond > num)
            {
                dispDiamond = num;
            }
        }
        else if (dispDiamond > num)
        {
            if (change)
            {
                addNumDiamond = (dispDiamond - num) / DispFrame;
            }
            if (addNumDiamond <= 0)
            {
                addNumDiamond = 1;
            }
            dispDiamond -= addNumDiamond;
            if (dispDiamond < num)
            {
                dispDiamond = num;
            }
        }

        diamondText.text = dispDiamond.ToString();
    }

    private void UpdateLife()
    {
        // The life texts are optional references, so headers without them skip this part.
        if (SaveData.Instance == null || lifeNumText == null || addLifeTimeText == null)
        {
            return;
        }

        int lifeNum = SaveData.Instance.life;
        if (lifeNum > 0)
        {
            lifeNumText.text = lifeNum.ToString();
        }
        else
        {
            // Negative life counts are shown as 0.
            lifeNumText.text = "0";
        }

        if (lifeNum >= MstData.LifeMax)
        {
            addLifeTimeText.text = "MAX!";
        }
        else
        {
            // Truncates the timer, then splits it into two-digit minutes and seconds: 125 gives
            // "02:05".
            int timer = (int)SaveData.Instance.addLifeTimer;
            addLifeTimeText.text = (timer / DispFrame).ToString("D2") + ":" + (timer % DispFrame).ToString("D2");
        }
    }
}
