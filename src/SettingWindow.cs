/*
 * A settings window that copies sound, notification, language and Twitter-link state into its
 * controls when opened. Each control change is written straight back to SoundManager or SaveData.
 * The sound toggles show "on" for sound playing, so the mute flags are stored inverted.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.Twitter;

/// <summary>
/// 設定画面・BGMとSEのON/OFF、音量・LifeとHeartに関する通知のON/OFF
/// </summary>
public class SettingWindow : MonoBehaviour
{
    // 表示非表示関係
    [SerializeField] Window window;

    // BGMのON/OFF
    [SerializeField] Toggle bgmToggle;
    // BGMの音量
    [SerializeField] Slider bgmSlider;
    // SEのON/OFF
    [SerializeField] Toggle seToggle;
    // SEの音量
    [SerializeField] Slider seSlider;

    // Life通知のON/OFF
    [SerializeField] Toggle lifeNoticeToggle;
    // Heart通知のON/OFF
    [SerializeField] Toggle heartNoticeToggle;

    [SerializeField] Toggle couplingNoticeToggle;

    [SerializeField] GameObject jpObject;
    [SerializeField] GameObject usObject;

    [SerializeField] GameObject twitterCheck;

    /// <summary>
    /// 設定画面を開いた時
    /// </summary>
    public void Open()
    {
        // Mute is the opposite of the toggle, so unmuted BGM shows as on.
        bgmToggle.isOn = !SoundManager.Mute.Bgm;
        bgmSlider.value = SoundManager.Volume.Bgm;

        seToggle.isOn = !SoundManager.Mute.Se;
        seSlider.value = SoundManager.Volume.Se;

        lifeNoticeToggle.isOn = SaveData.Instance.lifeNotice;
        heartNoticeToggle.isOn = SaveData.Instance.heartNotice;
        couplingNoticeToggle.isOn = SaveData.Instance.couplingNotice;

        // The check mark is shown only when the controller exists and reports itself initialized;
        // ClickTwitter later reads this same active state to decide whether to link or unlink.
        twitterCheck.SetActive(MainManager.Instance.twitterController != null && MainManager.Instance.twitterController.IsInitialize);

        SetLanguageObject();

        // The window is flagged open last, after every control holds the current values.
        window.openFlag = true;
    }

    /// <summary>
    /// BGMのON/OFFを切り替える
    /// </summary>
    public void ToggleBGM(bool toggle)
    {
        SoundManager.Mute.Bgm = !toggle;
    }

    /// <summary>
    /// SEのON/OFFを切り替える
    /// </summary>
    public void ToggleSE(bool toggle)
    {
        SoundManager.Mute.Se = !toggle;
    }

    /// <summary>
    /// BGMの音量の変更
    /// </summary>
    public void SliderBGM(float slider)
    {
        SoundManager.Volume.Bgm = slider;
    }

    /// <summary>
    /// SEの音量の変更
    /// </summary>
    public void SliderSE(float slider)
    {
        SoundManager.Volume.Se = slider;
    }

    /// <summary>
    /// Lifeに関する通知のON/OFF
    /// </summary>
    public void ToggleLifeNotice(bool toggle)
    {
        SaveData.Instance.lifeNotice = toggle;
    }

    /// <summary>
    /// Heartに関する通知のON/OFF
    /// </summary>
    public void ToggleHeartNotice(bool toggle)
    {
        SaveData.Instance.heartNotice = toggle;
    }

    public void ToggleCouplingNotice(bool toggle)
    {
        SaveData.Instance.couplingNotice = toggle;
    }

    /// <summary>
    /// 言語切り替え
    /// </summary>
    public void ChangeLanguage(bool value)
    {
        // Returns early when the value is unchanged, which avoids a redundant SetLanguage call.
        if (SaveData.Instance.japanese == value)
            return;

        SaveData.Instance.japanese = value;
        SetLanguageObject();
        // The flag is updated and the language objects switched before SaveData.SetLanguage runs.
        SaveData.SetLanguage();
    }

    private void SetLanguageObject()
    {
        jpObject.SetActive(SaveData.Instance.japanese);
        usObject.SetActive(!SaveData.Instance.japanese);
    }

    public void ClickTwitter()
    {
        if (MainManager.Instance.twitterController == null)
            return;

        // The visible check mark serves as the link state: hidden means link now, shown means
        // unlink.
        bool initialize = !twitterCheck.activeSelf;
        if (initialize)
        {
            // Only the first callback can show the mark, and only if the controller reports
            // success; the second callback does nothing, so a failed attempt leaves the mark
            // hidden.
            MainManager.Instance.twitterController.Initialize((controller) =>
            {
                if (controller.IsInitialize)
                {
                    twitterCheck.SetActive(true);
                }
            }, (controller) =>
            {
            });
        }
        else
        {
            // Unlinking clears the controller's cache and hides the mark without waiting for any
            // result.
            MainManager.Instance.twitterController.CleanCache();
            twitterCheck.SetActive(false);
        }
    }
}
