/*
 * Sells extra cat capacity for the House or Studio. Open shows the select window with the current
 * scene's area chosen. ToggleHouse looks up the next capacity step and switches the panel between
 * a buy offer and a max-reached state. OpenConfirm shows confirmation, ClickBuy charges through
 * LackWindow and BuyManager, and OpenResult shows old and new capacity. The steps also advance
 * MainTutorial phases, and during the tutorial the step is free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CatLimitWindow : MonoBehaviour
{
    /// <summary>
    /// Capacity steps in ascending order, each a target capacity with its diamond price; going from
    /// 4 to 5 costs 20. IsLimitMax relies on the last entry being the highest.
    /// </summary>
    private static readonly List<LimitPrice> LimitPriceList = new List<LimitPrice>(new[]
    {
        new LimitPrice(2, 5),
        new LimitPrice(3, 10),
        new LimitPrice(4, 15),
        new LimitPrice(5, 20),
        new LimitPrice(6, 25),
        new LimitPrice(7, 30),
        new LimitPrice(8, 50),
        new LimitPrice(9, 80),
        new LimitPrice(10, 120)
    });

    public class LimitPrice
    {
        public int limit;
        public int price;
        public LimitPrice(int limit, int price){
            this.limit = limit;
            this.price = price;
        }
    }

    private bool isHouse;
    private bool isSelectHouse;
    private LimitPrice limitPrice;

    [SerializeField] private Window selectWindow;
    [SerializeField] private Toggle houseToggle;
    [SerializeField] private Toggle studioToggle;
    [SerializeField] private Text selectText;
    [SerializeField] private GameObject selectObject;
    [SerializeField] private GameObject selectPriceObject;
    [SerializeField] private Text[] selectPriceTexts;
    [SerializeField] private GameObject selectMaxObject;
    [SerializeField] private Button selectBuyButton;
    
    [SerializeField] private Window confirmWindow;
    [SerializeField] private LackWindow lackWindow;
    [SerializeField] private Window resultWindow;
    [SerializeField] private Text capacityText;
    [SerializeField] private Text resultText;
    
    [SerializeField] private UnityEvent buyCompleteEvent;

    /// <summary>
    /// Linear search for an exact limit match. It returns null when nothing matches, which
    /// ToggleHouse treats as no further step.
    /// </summary>
    private static LimitPrice GetLimitPrice(int limit)
    {
        for (int i = 0, n = LimitPriceList.Count; i < n; i++)
        {
            if (LimitPriceList[i].limit == limit) return LimitPriceList[i];
        }

        return null;
    }
    
    public static bool IsLimitMax(bool isHouse)
    {
        var capacity = (isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio);
        // The last entry, limit 10, is the cap, so a capacity of 10 or more counts as maxed.
        var max = LimitPriceList[LimitPriceList.Count - 1];

        return capacity >= max.limit;
    }

    // Use this for initialization
    void Start ()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
    }
    
    public void Open()
    {
        MainTutorial.SetData(MainTutorial.Phase.OpenLimitConfirm);
        
        selectWindow.openFlag = true;

        // The selection starts on the scene's own area. The explicit ToggleHouse call refreshes
        // the panel even if neither toggle changed value.
        isSelectHouse = isHouse;
        houseToggle.isOn = isHouse;
        studioToggle.isOn = !isHouse;

        ToggleHouse(houseToggle.isOn);
    }
    
    public void ToggleHouse(bool toggle)
    {
        isSelectHouse = toggle;

        if (!MainTutorial.IsTutorial)
        {
            // Looks up the step one above the current capacity: house capacity 4 finds the entry
            // for 5 priced 20, while capacity 10 finds nothing and shows the max state.
            limitPrice = GetLimitPrice(1+(isSelectHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio));
        }
        else
        {
            // The tutorial uses a fixed free step to 2 instead of the table.
            limitPrice = new LimitPrice(2, 0);
        }
        
        if (limitPrice!=null)
        {
            selectText.text = isSelectHouse ? Localization.GetText("t19") : Localization.GetText("t105");
            selectPriceObject.SetActive(true);
            for (int i = 0, n = selectPriceTexts.Length; i < n; i++)
            {
                selectPriceTexts[i].text = limitPrice.price.ToString();
            }
            selectObject.SetActive(true);
            selectMaxObject.SetActive(false);
            selectBuyButton.interactable = true;
        }
        else
        {
            selectPriceObject.SetActive(false);
            selectObject.SetActive(false);
            selectMaxObject.SetActive(true);
            selectBuyButton.interactable = false;
        }
    }

    public void OpenConfirm()
    {
        MainTutorial.SetData(MainTutorial.Phase.BuyLimit);
        
        confirmWindow.openFlag = true;
    }
    
    public void ClickBuy()
    {
        // A true result from CheckCurrency ends the purchase here, before any capacity is read or
        // bought.
        if (lackWindow.CheckCurrency(0, limitPrice.price, 0)) return;

        // Capacity is captured before buying so the result can show old→new.
        int before = 0;
        if (isSelectHouse) before = SaveData.Instance.catCapacityHouse;
        else before = SaveData.Instance.catCapacityStudio;
        
        // Buys one unit paid in diamonds. The confirm window closes and the result opens only when
        // BuyItem reports success.
        if (BuyManager.BuyItem(isSelectHouse ? BuyManager.Category.CatCapacityHouse : BuyManager.Category.CatCapacityStudio,
            0, 1, BuyManager.CurrencyType.Diamond, limitPrice.price))
        {
            confirmWindow.openFlag = false;

            OpenResult(before);
        }
    }

    private void OpenResult(int before)
    {
        capacityText.text = before + "→" +
                            (isSelectHouse
                                ? SaveData.Instance.catCapacityHouse
                                : SaveData.Instance.catCapacityStudio);
        resultText.text = isSelectHouse ? Localization.GetText("t134") : Localization.GetText("t135");
        resultWindow.openFlag = true;

        if(buyCompleteEvent!=null) buyCompleteEvent.Invoke();

        // Refreshes the select panel against the new capacity, so the next step's price or the max
        // state shows.
        ToggleHouse(isSelectHouse);

        // In the tutorial the select window is closed along with the result and the phase
        // advances.
        if (MainTutorial.IsTutorial)
        {
            MainTutorial.SetData(MainTutorial.Phase.CloseLimit);
            selectWindow.openFlag = false;
        }
    }

    public void CloseResult()
    {
        resultWindow.openFlag = false;

        MainTutorial.SetData(MainTutorial.Phase.SelectRagdoll);
    }
}
