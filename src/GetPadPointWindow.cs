using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポイント獲得時に出るウィンドウ/課金を取得を通知した時に出る
/// </summary>
public class GetPadPointWindow : MonoBehaviour 
{ 
    [SerializeField]
    private Window window;
    [SerializeField]
    private Text text;

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    private static GetPadPointWindow instance = null;

    // Use this for initialization
    void Start ()
    {
        instance = this;
    }

    /// <summary>
    /// ポイントを獲得した時に呼び出してウィンドウを呼ぶ
    /// </summary>
    /// <param name="padPoint">Pad point.</param>
    public static void Open(int padPoint)
    {
        if (instance != null)
        {
            instance._Open(padPoint);
        }
    }

    private void _Open(int padPoint)
    {
        text.text = padPoint.ToString() + Localization.GetText("t63");
        window.openFlag = true; 
    }
}
