/// <summary>
/// プルで渡す文字を統合する
/// </summary>
public static class Post
{
	// バージョンコード
	// 通信系はアップロード時にリリースビルドに変えて使用する
	public const int AppVerCode = 5;
	public const int PuzzleVerCode = 1;
	public const int ContestVerCode = 1;
	public const string UNITY_DEVICE_ID = "cat123";
	public const string UNITY_COUNTRY = "jp";
	
	// 共通
	public const string GenerateId = "generate_id";
	/// <summary>
	/// Paired in requests with AppVerCode, which is sent as its decimal string.
	/// </summary>
	public const string AppVer = "app_ver";
	public const string Score = "score";
	public const string UserName = "name";
	public const string Country = "country";
	public const string IntData = "int_data";		// ゲーム中で使用する整数型データ
	public const string StringData = "string_data";	// ゲーム中で使用する文字列型データ
	/// <summary>
	/// MainManager.Save sends the same achieve string under this key and under BadgeAll.
	/// </summary>
	public const string Achieve = "achieve";		// 実績
	public const string Coin = "coin";
	public const string Diamond = "diamond";
	public const string PadPoint = "pad_point";
	public const string PuzzleStar = "puzzle_star";
	public const string MainTutorial = "main_tutorial";
	public const string StudioTutorial = "studio_tutorial";
	public const string ContestTutorial = "contest_tutorial";
	public const string CatNo = "cat_no";
	public const string CatSize = "cat_size";
	public const string CatExp = "cat_exp";
	/// <summary>
	/// In saves this key receives the achievement string, not a separate badge list.
	/// </summary>
	public const string BadgeAll = "badge_all";
	public const string BadgeSelect = "badge_select";
	public const string Comment = "comment";
	public const string UserId = "user_id";
	public const string SearchCode = "search_code";
	public const string OS = "os";
	public const string TotalLogin = "total_login";
	public const string TotalCatLevel = "total_cat_level";

    // ユーザー情報
	public const string Type = "type";
	public const string Id = "id";

    // ゲーム内情報コード
	public const string News = "news";
	public const string Present = "present";
	public const string Toy = "toy";
	public const string Furniture = "furniture";
	public const string Interior = "interior";
	public const string Cat = "cat";
	/// <summary>
	/// The key names Puzzle, PuzzleDrop and Contest match the field names puzzle, puzzle_drop and
	/// contest that the server returns in UserItemDto.
	/// </summary>
	public const string Puzzle = "puzzle";
	public const string PuzzleDrop = "puzzle_drop";
	public const string Contest = "contest";
	public const string MstId = "mst_id";

	// 猫コンテスト
	public const string ClearFlag = "clear_flag";

	// パズル
	public const string StageId = "stage_id";

	// 課金確認
	public const string ItemCategory = "item_category";
	public const string ItemId = "item_id";
	public const string Volume = "volume";
	public const string Currency = "currency";
	public const string Price = "price";
	public const string BeforeUse = "before_use";

	// ECサイトからの購入ポスト名
	public const string IOSPost = "iOS";

	// *
	// OS IDの値
	// *
	public const int IOS = 0;

	/// <summary>
	/// ユーザーステータスを文字列で取得する
	/// </summary>
	public static string UserState(int id)
	{
		// The D2 format pads to at least two digits: 3 gives "user_state03" and 123 gives
		// "user_state123".
		return "user_state" + id.ToString("D2");
	}

	/// <summary>
	/// ユーザーステータスを文字列で取得する
	/// </summary>
	public static string State(int id)
	{
		// Same padding rule: 7 gives "state07" and 12 gives "state12".
		return "state" + id.ToString("D2");
	}
}
