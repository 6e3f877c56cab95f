/*
 * The first window of the daily chain. On the first House start of a day it counts the login
 * (SaveData.LoginBonusAction), gives that day's reward of the cycle of daily rewards the scene sets
 * and shows all days as LoginBonusNodes: the days before are checked and today's node plays its
 * stamp. The date of the last bonus is kept in PlayerPrefs. Closing the window hands on to the next
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusWindow : AutoOpenWindow
{
    private const string LastDateKey = "LoginBonusWindow.LastDateKey";

    [SerializeField]
    private Window window;
    [SerializeField]
    private LoginBonusNode nodeBase;
    // 日ごとの報酬(カテゴリ_ID_数 : BuyManager.Item.Create)、シーンで設定
    [SerializeField]
    private string[] bonusItems;

    private readonly List<LoginBonusNode> nodeList = new List<LoginBonusNode>();

    private static string Today { get { return DateTime.Today.ToString("yyyyMMdd"); } }

    public override void Initialize()
    {
        isLoadSuccess = PlayerPrefs.GetString(LastDateKey, string.Empty) != Today;
        isReady = true;
    }

    protected override void OpenWindow()
    {
        // 今日の分を受け取る
        PlayerPrefs.SetString(LastDateKey, Today);
        SaveData.Instance.LoginBonusAction();
        int day = (SaveData.Instance.totalLogin - 1) % bonusItems.Length;
        BuyManager.AddItem(BuyManager.Item.Create(bonusItems[day]));
        SaveData.Instance.SaveAllData();

        nodeBase.gameObject.SetActive(true);
        for (int i = 0; i < bonusItems.Length; i++)
        {
            if (nodeList.Count <= i)
            {
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            nodeList[i].Initialize(BuyManager.Item.Create(bonusItems[i]), i < day, null);
            nodeList[i].gameObject.SetActive(true);
        }
        nodeBase.gameObject.SetActive(false);

        window.closeCompleteEvent.AddListener(Next);
        window.openFlag = true;
        nodeList[day].StartGetAnimation();
    }

    /// <summary>閉じるボタン</summary>
    public void Close()
    {
        window.openFlag = false;
    }
}
