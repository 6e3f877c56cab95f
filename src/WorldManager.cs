/*
 * The puzzle world: the number of stages in the master data, the stage to play next (set by the
 * stage select for the PuzzleStage scene) and the world mode.
 */
public static class WorldManager
{
    public enum WorldMode
    {
        defalut,
    }

    public static WorldMode worldMode = WorldMode.defalut;

    private static int stageNumber;

    // ステージ総数
    public static int GetStageTotal()
    {
        return MstData.PuzzleStageCoinList.Count;
    }

    // 遊ぶステージ
    public static void SetStageNumber(int stageNo)
    {
        stageNumber = stageNo;
    }
}
