/*
 * Changes scene through SceneChange.FadeInOut when the Escape key, which is the Android back key,
 * is pressed or BackScene is called. Two static flags are shared by every instance. They send the
 * next back press to the game settings or stage select scene; otherwise the scene named in the
 * inspector is used.
 */
using UnityEngine;

/// <summary>
/// 指定シーンに遷移するためのEscapeManager
/// </summary>
public class EscapeManager : MonoBehaviour
{
    /// <summary>
    /// ゲーム設定を見ていた時のフラグ
    /// </summary>
    public static bool GameSetting = false;

    public static bool StageSelect;

    // 変更するシーンの名前
    [SerializeField]
    private string sceneName = string.Empty;


    void Update()
    {
        // ESCキー管理
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.BackScene();
            return;
        }
    }

    /// <summary>
    /// GameSetting is checked before StageSelect. Each flag is cleared before the scene change, so
    /// it redirects only one back press.
    /// </summary>
    public void BackScene()
    {
        if (GameSetting)
        {
            GameSetting = false;
            SceneChange.FadeInOut("GameSetting",true);
        }
        else if(StageSelect)
        {
            StageSelect = false;
            SceneChange.FadeInOut("StageSelect", true);
        }
        else
        {
            SceneChange.FadeInOut(this.sceneName, true);
        }
    }
}
