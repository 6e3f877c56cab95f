/*
 * Footer buttons on the puzzle stage select screen that each fade to another scene by name, saving
 * data during the change.
 */
using UnityEngine;

public class PuzzleStageSelectFooter : MonoBehaviour
{
    // メインスタジオを押した時
    public void ClickHouse()
    {
        SceneChange.FadeInOut("House");
    }

    // サブスタジオを押した時
    public void ClickStudio()
    {
        SceneChange.FadeInOut("Studio");
    }

    // コンテストを押した時
    public void ClickContest()
    {
        SceneChange.FadeInOut("ContestSelect");
    }
}
