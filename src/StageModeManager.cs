/*
 * Sends the record of a finished stage (mode, rank, score and the charm breakdown) to the
 * server's history.
 */
using JALNEDOR;
using JALNEDOR.Json;

public static class StageModeManager
{
	/// <summary>
	/// ステージ結果の履歴を送信
	/// </summary>
	public static void SendHstStage(byte mode, byte rank, int stageId, int score, short catCharm, short toyCharm, short wallCharm, short floorCharm, short friendCharm, byte clearFlag, string[] extra)
	{
		new JsonController<JsonBase>(Url.History("InsertHstStage"), null, null,
			Post.GenerateId, MainManager.User.GenerateId,
			"mode", mode,
			"rank", rank,
			Post.StageId, stageId,
			Post.Score, score,
			"cat_charm", catCharm,
			"toy_charm", toyCharm,
			"wall_charm", wallCharm,
			"floor_charm", floorCharm,
			"friend_charm", friendCharm,
			Post.ClearFlag, clearFlag,
			"extra", string.Join("_", extra)
		);
	}
}
