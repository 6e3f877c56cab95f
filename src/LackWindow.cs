/*
 * Shows which currencies a purchase lacks and opens the lack window when any are short. One
 * overload checks amounts against BuyManager, and the other takes a list of currencies already
 * known to be short. In both, each currency has a cover object that stays active when that
 * currency is sufficient and is hidden when it is short. The return value is the window's open
 * flag, so callers stop their purchase when it is true.
 */
using UnityEngine;

public class LackWindow : MonoBehaviour {

    [SerializeField]
    private Window lackWindow;
    [SerializeField]
    private GameObject coinCover;
    [SerializeField]
    private GameObject diamondCover;
    [SerializeField]
    private GameObject padPointCover;
    [SerializeField]
    private GameObject stageStarCover;
    [SerializeField]
    private DiamondShop diamondShop;
    [SerializeField]
    private CoinShop coinShop;

    /// <summary>
    /// A cover is shown when BuyManager.CheckCurrency passes for that amount. Unused currencies
    /// default to 0, so they are checked against zero.
    /// </summary>
    public bool CheckCurrency(int coin, int diamond, int padPoint = 0, int stageStar = 0)
    {
        coinCover.SetActive(BuyManager.CheckCurrency(BuyManager.CurrencyType.Coin, coin));
        diamondCover.SetActive(BuyManager.CheckCurrency(BuyManager.CurrencyType.Diamond, diamond));
        padPointCover.SetActive(BuyManager.CheckCurrency(BuyManager.CurrencyType.PadPoint, padPoint));
        stageStarCover.SetActive(BuyManager.CheckCurrency(BuyManager.CurrencyType.StageStar, stageStar));

        // The window opens if any cover is hidden, which means at least one check failed.
        lackWindow.openFlag = !coinCover.activeSelf || !diamondCover.activeSelf || !padPointCover.activeSelf || !stageStarCover.activeSelf;
        return lackWindow.openFlag;
    }

    public bool CheckCurrency(params BuyManager.CurrencyType[] notEnoughs)
    {
        coinCover.SetActive(!CheckContain(notEnoughs, BuyManager.CurrencyType.Coin));
        diamondCover.SetActive(!CheckContain(notEnoughs, BuyManager.CurrencyType.Diamond));
        padPointCover.SetActive(!CheckContain(notEnoughs, BuyManager.CurrencyType.PadPoint));
        stageStarCover.SetActive(!CheckContain(notEnoughs, BuyManager.CurrencyType.StageStar));

        lackWindow.openFlag = !coinCover.activeSelf || !diamondCover.activeSelf || !padPointCover.activeSelf || !stageStarCover.activeSelf;
        return lackWindow.openFlag;
    }

    /// <summary>
    /// Reports whether the currency appears in the list. A null or empty list counts as not
    /// containing it, so the second overload leaves every cover shown and does not open the window.
    /// </summary>
    private bool CheckContain(BuyManager.CurrencyType[] notEnoughs, BuyManager.CurrencyType currency)
    {
        if (notEnoughs == null || notEnoughs.Length == 0)
        {
            return false;
        }

        for (int i = 0, n = notEnoughs.Length; i < n; i++)
        {
            if (notEnoughs[i] == currency)
            {
                return true;
            }
        }

        return false;
    }

    public void OpenDiamondShop()
    {
        diamondShop.Open();
    }

    public void OpenCoinShop()
    {
        coinShop.Open();
    }
}
