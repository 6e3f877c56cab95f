// Stand-in for the missing puzzle board of the PuzzleStage scene (the puzzle play is not in this code): it only starts
// the stage for the code here and hands the result a player types to ResultWindow; no board rules, no scoring.
using UnityEngine;

public class PuzzleBoard : MonoBehaviour
{
    [SerializeField] MainTutorial mainTutorial;
    [SerializeField] ResultWindow resultWindow;
    int stageNo;

    void Start()
    {
        mainTutorial.Initialize();
        if (MainTutorial.IsTutorial) MainTutorial.SetData(MainTutorial.Phase.StartPuzzle);
        // ステージ選択で選ばれたステージ
        stageNo = PuzzleSelectManager.StageNo;
        // 選んだアイテムを盤面に置く (1 つずつ使う)
        foreach (var type in BlockManager.startCreateBlocks)
        {
            if (type == BlockManager.Type.Bomb) SaveData.Instance.puzzleBomb--;
            else if (type == BlockManager.Type.CrossRelease) SaveData.Instance.puzzleCross--;
            else SaveData.Instance.puzzleRainbow--;
        }
    }

    /// <summary>The stage cleared with these stars and score.</summary>
    public void Clear(int star, int score) => resultWindow.OpenClear(stageNo, star, score);

    /// <summary>The stage lost with this score.</summary>
    public void GameOver(int score) => resultWindow.OpenGameOver(stageNo, score);
}
