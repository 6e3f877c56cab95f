/*
 * The news window, last in the daily chain and also opened from the House menu. There is no news
 * source, so it shows the window as laid out in the scene. It opens by itself at the House start
 * while SaveData.alwaysOpenNews is on, which its toggle sets when the window closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsManager : AutoOpenWindow
{
    [SerializeField]
    private Window window;
    // 毎回表示するか
    [SerializeField]
    private Toggle alwaysOpenToggle;

    public override void Initialize()
    {
        isLoadSuccess = SaveData.Instance.alwaysOpenNews;
        isReady = true;
    }

    protected override void OpenWindow()
    {
        Open();
    }

    public void Open()
    {
        alwaysOpenToggle.isOn = SaveData.Instance.alwaysOpenNews;
        window.openFlag = true;
    }

    /// <summary>閉じるボタン</summary>
    public void Close()
    {
        SaveData.Instance.alwaysOpenNews = alwaysOpenToggle.isOn;
        window.openFlag = false;
        Next();
    }
}
