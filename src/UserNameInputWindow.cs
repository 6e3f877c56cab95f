/*
 * Lets a new player pick a display name, prefilled with a random one, and saves it while moving
 * the main tutorial to the Greeting phase.
 */
using UnityEngine;

public class UserNameInputWindow : NameInputWindow
{
    [SerializeField]
    private Window window = null;

    /// <summary>ウィンドウのオープン処理</summary>
    public void Open()
    {
        ClickRandom();
        window.openFlag = true;
    }

    /// <summary>閉じるボタンを押したとき</summary>
    public void Close()
    {
        // The window stays open when CheckName rejects the current text.
        if (!CheckName()){ return; }

        SaveData.Instance.userName = nameInputField.text;
        MainTutorial.SetData(MainTutorial.Phase.Greeting);
 
        window.openFlag = false;
    }

    /// <summary>ランダムボタンをクリックしたとき</summary>
    public void ClickRandom() {
        var newName = string.Empty;
        while (true)
        {
            newName = GetRandomName();
            // Redraws until the name differs from the field, so each press changes the shown name.
            if(nameInputField.text != newName)
            {
                break;
            }
        }
        nameInputField.text = newName;
    }

    /// <summary>ランダム文字列を取得</summary>
    public static string GetRandomName()
    {
        // The list follows the save's japanese setting.
        var names = SaveData.Instance.japanese ? randomJpNames : randomUsNames;
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length-1.
        return names[UnityEngine.Random.Range(0, names.Length)];
    }

    /// <summary>ランダム文字列</summary>
    private static string[] randomUsNames = new string[] {
        "Cat", "Kitty", "Meow", "Baby", "Love", "Happy", "Luna",
        "Chloe", "Lucy", "Lily", "Sophie", "Oliver", "Leo", "Charlie", "Milo", "Max", "Jack",
        "Loki", "Simba", "Nala", "Zoe", "Bella"
    };

    /// <summary>ランダム文字列</summary>
    private static string[] randomJpNames = new string[] {
        "ねこ", "ねこちゃん", "ねこ様", "にゃんこ", "にゃんにゃん", "にゃあにゃあ", "にゃんまる",
        "にゃんた", "タマ", "ミケ", "ココ", "クロ", "ナナ", "チビ", "ハナ",
        "モモ", "ヒメ", "フク", "トラ", "ミー", "リン", "レオ"
    };
}
