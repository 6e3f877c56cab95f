/*
 * The puzzle board's block types, and the special blocks the player picked in the stage select
 * to be placed when the next stage starts (startCreateBlocks, read by the PuzzleStage scene).
 */
using System.Collections.Generic;

public class BlockManager
{
    public enum Type
    {
        Bomb,
        CrossRelease,
        SameColorRelease,
    }

    // ステージ開始時に生成するブロック
    public static List<Type> startCreateBlocks = new List<Type>();
}
