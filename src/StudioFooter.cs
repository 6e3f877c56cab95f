/*
 * Footer buttons in the studio that fade, with saving, to the house or puzzle stage select scene.
 */
using UnityEngine;

public class StudioFooter : MonoBehaviour
{
    // メインスタジオを押した時
    public void ClickHouse()
    {
        SceneChange.FadeInOut("House");
    }

    public void ClickPuzzleStageSelect()
    {
        SceneChange.FadeInOut("PuzzleSelect");
    }
}
