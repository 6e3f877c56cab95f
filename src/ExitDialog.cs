/*
 * The "quit the app?" dialog opened by the back key on the title. GeneralController fills the
 * statics from the server: when ServerUrlButtonUse2 is 1 an extra button with the server's title
 * opens the server's URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialog : MonoBehaviour
{
    // サーバから取得
    public static int ServerUrlButtonUse2 = 0;
    public static string ServerButtonTitleString2 = string.Empty;
    public static string ServerButtonUrlString2 = string.Empty;
    public static string ServerButtonTitleStringEN2 = string.Empty;

    [SerializeField]
    Window window;
    [SerializeField]
    GameObject serverButton;
    [SerializeField]
    Text serverButtonText;

    public void Open()
    {
        serverButton.SetActive(ServerUrlButtonUse2 == 1);
        serverButtonText.text = SaveData.Instance.japanese ? ServerButtonTitleString2 : ServerButtonTitleStringEN2;
        window.openFlag = true;
    }

    public void ClickYes()
    {
        Application.Quit();
    }

    public void ClickNo()
    {
        window.openFlag = false;
    }

    public void ClickServerButton()
    {
        Application.OpenURL(ServerButtonUrlString2);
    }
}
