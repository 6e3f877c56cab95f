/*
 * Holds the game's fixed master data: tuning numbers as compile-time constants and game tables
 * (buildings, cats, contests, element bonuses, stage coins, stage drops and levels) as static
 * read-only lists, plus static helpers that read them. Every helper scans its list from the start
 * on each call and compares fields, so row order matters only where a lookup keeps the first match
 * or falls back to the last row. Missing rows are reported by returning null, an empty list or 0;
 * only GetPuzzleStageCoin falls back to an existing row instead. Nothing here changes the lists
 * after static initialization. The formulas for skip prices, conversion points and polish values
 * are also kept here, so callers share a single source for them.
 */
using System.Collections.Generic;

/// <summary>
/// マスターデータ
/// </summary>
public class MstData {
	/// <summary>
	/// Seconds in one hour. Every duration constant below is a whole number of seconds built from
	/// it, so CouplingTime is 1 * 24 * 3600 = 86400 and RouletteTime is 8 * 3600 = 28800.
	/// GetCouplingSkipDiamondNum and GetRouletteSkipDiamondNum divide by this value, so they expect
	/// their time argument in seconds as well.
	/// </summary>
	public const int Hour = 3600;														// 1時間の秒数
	public const string MarketURL = "market://details?id=com.obveza.catdays";		// ストアアプリURL
	public const int CatTypeCapacityMax = 10;											// ねこの種類限界数

	public const int CouplingTime						= 1 * 24 * Hour;				// 求愛時間
	/// <summary>
	/// GetCouplingSkipDiamondNum uses this as the price per started hour of remaining time, not as
	/// a flat fee. Skipping with the full CouplingTime of 86400 seconds left gives 86400 / 3600 + 1
	/// = 25 hours, and 5 * 25 = 125.
	/// </summary>
	public const int CouplingSkipDiamond				= 5;							// 求愛終了消費ダイヤ

	public const int CatSalePrice						= 1;							// ねこ売却価格

	/// <summary>
	/// Seven days in seconds: 7 * 24 * 3600 = 604800. Unlike the neighbouring constants it has no
	/// unit note of its own, but Hour fixes the unit as seconds.
	/// </summary>
	public const int BabyGrowthTime = 7 * 24 * Hour;

	public const int LifeMax							= 20;							// ライフ最大数
	/// <summary>
	/// The right side is evaluated in int before it is widened to float: 5 * 3600 = 18000, then
	/// 18000 / 60 = 300, stored as 300f, an interval of 300 seconds. The division is exact here.
	/// With a multiplier whose product is not divisible by 60, the fraction would be dropped before
	/// the float conversion, so write 60f if fractional seconds are ever wanted.
	/// </summary>
	public const float LifeAddTime						= 5 * Hour / 60;				// ライフ増加間隔

	/// <summary>
	/// If a material's charm stays within this value, the charm term in GetPolishAddValue adds at
	/// most 50 / 10 = 5 to the polish amount.
	/// </summary>
	public const int MaxCharm							= 50;							// 建物の魅力数

	public const int MaxPossesionBuilding				= 10;							// 持てる建物の個数
	public const int MaxPossesionWallAndFloor			= 1;							// 持てる床、壁の個数

	public const int HeartMax							= 10;							// ハート最大数
	/// <summary>
	/// Evaluated like LifeAddTime, in int first: 20 * 3600 = 72000, then 72000 / 60 = 1200, giving
	/// 1200f, an interval of 1200 seconds, four times the life interval.
	/// </summary>
	public const float HeartAddTime						= 20 * Hour / 60;				// ハート増加間隔

	public const int BombPrice							= 10;							// ブロック一列一気消し消費ダイヤ
	public const int CrossPrice							= 10;							// クロスブロック生成消費ダイヤ
	/// <summary>
	/// These prices are written as a shared base of 10 plus a surcharge. The compiler folds them to
	/// 13 here and to 15, 15, 20 and 15 on the following lines. Changing the base therefore means
	/// editing each line on its own, because no named base constant ties them together.
	/// </summary>
	public const int RainbowPrice						= 10 + 3;						// レインボーブロック生成消費ダイヤ
	public const int ShufflePrice						= 10 + 5;						// ブロックシャッフル消費ダイヤ
	public const int HammerPrice						= 10 + 5;						// ハンマー消費ダイヤ
	public const int ColorHammerPrice					= 10 + 10;						// 同色ハンマー消費ダイヤ
	public const int ContinuePrice						= 10 + 5;						// コンテニュー消費ダイヤ

	/// <summary>
	/// GetRouletteSkipDiamondNum multiplies this value by the number of started hours remaining. A
	/// full RouletteTime wait of 28800 seconds prices at 5 * (28800 / 3600 + 1) = 5 * 9 = 45, and a
	/// wait with under an hour left costs 5.
	/// </summary>
	public const int RouletteShorter					= 5;							// ルーレットのスキップ表示が出る時間
	public const int RouletteTime						= 8 * Hour;						// ルーレットの回るのを待つ必要がある時間
	/// <summary>
	/// Four hours in seconds: 4 * 3600 = 14400, half of RouletteTime.
	/// </summary>
	public const int HeartVideoTime						= 4 * Hour;						// ハートを得ることができる時間
	public const int GreetingReward						= 30;							// はじめましてのごほうび
	public const int CaptureStudioReward				= 1;							// キャプチャー時ごほうび
	public const int ShareStudioReward					= 3;							// ツイッター共有時ごほうび(写真取る)
	public const int ShareAlbumReward					= 3;							// ツイッター共有時ごほうび(アルバム)
	public const int SharePuzzleReward					= 3;							// ツイッター共有時ごほうび(パズル)
	public const int ShareDropReward					= 3;							// ツイッター共有時ごほうび(ドロップ取る)
	public const int ShareProfileReward					= 1;							// ツイッター共有時ごほうび(スタッフページ)
	public const int ShareContestCaptureReward			= 1;							// ツイッター共有時ごほうび(写真タグ付け)
	public const int ShareContestResultReward			= 3;							// ツイッター共有時ごほうび(リザルトページ)

	/// <summary>
	/// Each limit pairs by name with a reward constant above. For example, ShareStudioReward of 3
	/// goes with ShareStudioRewardLimit of 10, and CaptureStudioReward of 1 goes with
	/// CaptureStudioRewardLimit of 5. ShareDropReward and GreetingReward have no limit constant in
	/// this class.
	/// </summary>
	public const int CaptureStudioRewardLimit			= 5;							// キャプチャー時ごほうび上限
	public const int ShareStudioRewardLimit				= 10;							// ツイッター共有時ごほうび(写真取る)上限
	public const int ShareAlbumRewardLimit				= 3;							// ツイッター共有時ごほうび(アルバム)上限
	public const int SharePuzzleRewardLimit				= 10;							// ツイッター共有時ごほうび(パズル)上限
	public const int ShareProfileRewardLimit			= 3;							// ツイッター共有時ごほうび(スタッフページ)上限
	public const int ShareContestCaptureRewardLimit		= 5;							// ツイッター共有時ごほうび(写真タグ付け)上限
	public const int ShareContestResultRewardLimit		= 10;							// ツイッター共有時ごほうび(リザルトページ)上限

	/// <summary>
	/// GetConvertPadPoint returns 2, 4 or 6 per material depending on its rarity and does not clamp
	/// its result to this limit itself.
	/// </summary>
	public const int ConvertPadPointLimit				= 30;							// 材料1枚の対価にもらえる報酬上限
	public const int ConvertDiamondLimit				= 3;							// 材料1枚の対価にもらえるダイヤ上限
	public const int ConvertDiamond						= 1;							// 材料1枚1回の価格

	public const int UseFriendCountMax					= 30;							// フレンドを使う上限
	/// <summary>
	/// The lookups take type as a plain int, so (int)BuildingType.Normal yields the 1 that
	/// GetMstBuildingFromCategoryAndType compares against each row's type field.
	/// </summary>
	public enum BuildingType { Normal = 1 }								// 建物タイプ（1は全カテゴリにある）
	/// <summary>
	/// The members number from 0 (Toy = 0, Furniture = 1, Interior = 2, Max = 3), while the
	/// building rows use numeric category values that start at 1. For this reason
	/// GetMstBuildingFromCategory maps each member with a switch rather than a cast. Max is a count
	/// of the real members, not a category: passing it to GetMstBuildingFromCategory matches no
	/// case and returns an empty list.
	/// </summary>
	public enum BuildingCategory {
		Toy,
		Furniture,
		Interior,
		Max
	}
    /// <summary>
    /// No contest lookup in this class checks against this bound or against MaxContestCategory. For
    /// example, GetMstContestFromLevel(3) simply returns an empty list, because no contest row
    /// carries that level.
    /// </summary>
    public const int MaxContestLevel                    = 2;                            // コンテスト レベル最大
    public const int MaxContestCategory                 = 2;                            // コンテスト カテゴリ最大

    //--------------
    //
    // 建物
    //
    //--------------
    public static readonly List<MstBuilding> BuildingList = new List<MstBuilding> {
		// カテゴリ1	おもちゃ
		new MstBuilding(1	, 1, 1, 1, "b1"		, 1,	0,		4000,	0, 1,	0, 1, 0,	0,		90,		1),
		new MstBuilding(2	, 1, 1, 1, "b2"		, 2,	0,		10000,	0, 1,	8, 1, 0,	0,		180,	1),
		new MstBuilding(3	, 1, 1, 1, "b3"		, 3,	0,		22000,	0, 1,	16, 1, 0,	0,		360,	1),
		new MstBuilding(4	, 1, 1, 1, "b4"		, 1,	0,		4000,	0, 1,	0, 1, 0,	0,		90,		2),
		new MstBuilding(5	, 1, 1, 1, "b5"		, 2,	0,		10000,	0, -1,	-1, 1, 0,	0,		180,	2),
		new MstBuilding(6	, 1, 1, 1, "b6"		, 3,	0,		22000,	0, 1,	16, 1, 0,	0,		360,	2),
		new MstBuilding(7	, 1, 1, 1, "b7"		, 1,	0,		4000,	0, 1,	0, 1, 0,	0,		90,		3),
		new MstBuilding(8	, 1, 1, 1, "b8"		, 2,	0,		10000,	0, 1,	8, 1, 0,	0,		180,	3),
		new MstBuilding(9	, 1, 1, 1, "b9"		, 3,	0,		22000,	0, 1,	16, 1, 0,	0,		360,	3),
		new MstBuilding(10	, 1, 1, 1, "b10"	, 1,	0,		4000,	0, 1,	0, 1, 0,	0, 		90,		4),
		new MstBuilding(11	, 1, 1, 1, "b11"	, 2,	0,		10000,	0, 1,	8, 1, 0,	0, 		180,	4),
		new MstBuilding(12	, 1, 1, 1, "b12"	, 3,	0,		22000,	0, 1,	16, 1, 0,	0, 		360,	4),

		new MstBuilding(13	, 1, 2, 2, "b13"	, 1,	1,		15,		0, 1,	6, 1, 0,	0,		120,	1),
		new MstBuilding(14	, 1, 2, 2, "b14"	, 2,	1,		40,		0, 1,	14, 1, 0,	0,		240,	1),
		new MstBuilding(15	, 1, 2, 2, "b15"	, 3,	1,		80,		0, 1,	22, 1, 0,	0,		480,	1),
		new MstBuilding(16	, 1, 2, 2, "b16"	, 1,	1,		15,		0, 1,	6, 1, 0,	0,		120,	2),
		new MstBuilding(17	, 1, 2, 2, "b17"	, 2,	1,		40,		0, 1,	14, 1, 0,	0,		240,	2),
		new MstBuilding(18	, 1, 2, 2, "b18"	, 3,	1,		80,		0, 1,	22, 1, 0,	0,		480,	2),
		new MstBuilding(19	, 1, 2, 2, "b19"	, 1,	1,		15,		0, 1,	6, 1, 0,	0,		120,	3),
		new MstBuilding(20	, 1, 2, 2, "b20"	, 2,	1,		40,		0, 1,	14, 1, 0,	0,		240,	3),
		new MstBuilding(21	, 1, 2, 2, "b21"	, 3,	1,		80,		0, 1,	22, 1, 0,	0,		480,	3),
		new MstBuilding(22	, 1, 2, 2, "b22"	, 1,	1,		15,		0, 1,	6, 1, 0,	0,		120,	4),
		new MstBuilding(23	, 1, 2, 2, "b23"	, 2,	1,		40,		0, 1,	14, 1, 0,	0,		240,	4),
		new MstBuilding(24	, 1, 2, 2, "b24"	, 3,	1,		80,		0, 1,	22, 1, 0,	0,		480,	4),

		new MstBuilding(25	, 1, 3, 3, "b25"	, 1,	2,		100,	0, 1,	0, 1, 0,	0,		130,	1),
		new MstBuilding(26	, 1, 3, 3, "b26"	, 2,	2,		250,	0, 1,	0, 1, 0,	0,		260,	1),
		new MstBuilding(27	, 1, 3, 3, "b27"	, 3,	2,		550,	0, 1,	0, 1, 0,	0,		520,	1),
		new MstBuilding(28	, 1, 3, 3, "b28"	, 1,	2,		100,	0, 1,	0, 1, 0,	0,		130,	2),
		new MstBuilding(29	, 1, 3, 3, "b29"	, 2,	2,		250,	0, 1,	0, 1, 0,	0,		260,	2),
		new MstBuilding(30	, 1, 3, 3, "b30"	, 3,	2,		550,	0, 1,	0, 1, 0,	0,		520,	2),
		new MstBuilding(31	, 1, 3, 3, "b31"	, 1,	2,		100, 	0, 1,	0, 1, 0,	0,		130,	3),
		new MstBuilding(32	, 1, 3, 3, "b32"	, 2,	2,		250,	0, 1,	0, 1, 0,	0,		260,	3),
		new MstBuilding(33	, 1, 3, 3, "b33"	, 3,	2,		550,	0, 1,	0, 1, 0,	0,		520,	3),
		new MstBuilding(34	, 1, 3, 3, "b34"	, 1,	2,		100,	0, 1,	0, 1, 0,	0, 		130,	4),
		new MstBuilding(35	, 1, 3, 3, "b35"	, 2,	2,		250,	0, 1,	0, 1, 0,	0, 		260,	4),
		new MstBuilding(36	, 1, 3, 3, "b36"	, 3,	2,		550,	0, 1,	0, 1, 0,	0,		520,	4),

		// カテゴリ2	家具
		new MstBuilding(49	, 2, 3, 5, "b49"	, 1,	0,		3000,	0, 1,	0, 2, 0,	0,		80,		1),
		new MstBuilding(50	, 2, 3, 5, "b50"	, 2,	0,		7500,	0, 1,	8, 2, 0,	0,		160,	1),
		new MstBuilding(51	, 2, 3, 5, "b51"	, 3,	0,		16500,	0, 1,	16, 2, 0,	0,		320,	1),
		new MstBuilding(52	, 2, 3, 5, "b52"	, 1,	0,		3000,	0, 1,	0, 2, 0,	0,		80,		2),
		new MstBuilding(53	, 2, 3, 5, "b53"	, 2,	0,		7500,	0, 1,	8, 2, 0,	0,		160,	2),
		new MstBuilding(54	, 2, 3, 5, "b54"	, 3,	0,		16500,	0, 1,	16, 2, 0,	0,		320,	2),
		new MstBuilding(55	, 2, 3, 5, "b55"	, 1,	0,		3000,	0, 1,	0, 2, 0,	0,		80,		3),
		new MstBuilding(56	, 2, 3, 5, "b56"	, 2,	0,		7500,	0, 1,	8, 2, 0,	0,		160,	3),
		new MstBuilding(57	, 2, 3, 5, "b57"	, 3,	0,		16500,	0, 1,	16, 2, 0,	0,		320,	3),
		new MstBuilding(58	, 2, 3, 5, "b58"	, 1,	0,		3000,	0, 1,	0, 2, 0,	0, 		80,		4),
		new MstBuilding(59	, 2, 3, 5, "b59"	, 2,	0,		7500,	0, 1,	8, 2, 0,	0, 		160,	4),
		new MstBuilding(60	, 2, 3, 5, "b60"	, 3,	0,		16500,	0, 1,	16, 2, 0,	0,		320,	4),

		new MstBuilding(61	, 2, 4, 6, "b61"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0,		80,		1),
		new MstBuilding(62	, 2, 4, 6, "b62"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	1),
		new MstBuilding(63	, 2, 4, 6, "b63"	, 3,	0,		16500,	0, 1,	16,3, 0,	0,		320,	1),
		new MstBuilding(64	, 2, 4, 6, "b64"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0,		80,		2),
		new MstBuilding(65	, 2, 4, 6, "b65"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	2),
		new MstBuilding(66	, 2, 4, 6, "b66"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	2),
		new MstBuilding(67	, 2, 4, 7, "b67"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0,		80,		3),
		new MstBuilding(68	, 2, 4, 7, "b68"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	3),
		new MstBuilding(69	, 2, 4, 7, "b69"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	3),
		new MstBuilding(70	, 2, 4, 7, "b70"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0, 		80,		4),
		new MstBuilding(71	, 2, 4, 7, "b71"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	4),
		new MstBuilding(72	, 2, 4, 7, "b72"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	4),

		new MstBuilding(73	, 2, 4, 8, "b73"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0,		80,		1),
		new MstBuilding(74	, 2, 4, 8, "b74"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	1),
		new MstBuilding(75	, 2, 4, 8, "b75"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	1),
		new MstBuilding(76	, 2, 4, 8, "b76"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0,		80,		2),
		new MstBuilding(77	, 2, 4, 8, "b77"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	2),
		new MstBuilding(78	, 2, 4, 8, "b78"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	2),
		new MstBuilding(79	, 2, 4, 8, "b79"	, 1,	0,		3000,	0, 1,	-1, 3, 0,	0,		80,		3),
		new MstBuilding(80	, 2, 4, 8, "b80"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0,		160,	3),
		new MstBuilding(81	, 2, 4, 8, "b81"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	3),
		new MstBuilding(82	, 2, 4, 8, "b82"	, 1,	0,		3000,	0, 1,	0, 3, 0,	0, 		80,		4),
		new MstBuilding(83	, 2, 4, 8, "b83"	, 2,	0,		7500,	0, 1,	8, 3, 0,	0, 		160,	4),
		new MstBuilding(84	, 2, 4, 8, "b84"	, 3,	0,		16500,	0, 1,	16, 3, 0,	0,		320,	4),

		new MstBuilding(85	, 2, 1, 9, "b85"	, 1,	0,		3000,	0, 1,	4, 2, 0,	0,		80,		1),
		new MstBuilding(86	, 2, 1, 9, "b86"	, 2,	0,		7500,	0, 1,	12, 2, 0,	0,		160,	1),
		new MstBuilding(87	, 2, 1, 9, "b87"	, 3,	0,		16500,	0, 1,	-1, 2, 0,	0,		320,	1),
		new MstBuilding(88	, 2, 1, 9, "b88"	, 1,	0,		3000,	0, 1,	4, 2, 0,	0,		80,		2),
		new MstBuilding(89	, 2, 1, 9, "b89"	, 2,	0,		7500,	0, 1,	12, 2, 0,	0,		160,	2),
		new MstBuilding(90	, 2, 1, 9, "b90"	, 3,	0,		16500,	0, 1,	20, 2, 0,	0,		320,	2),
		new MstBuilding(91	, 2, 1, 9, "b91"	, 1,	0,		3000,	0, 1,	4, 2, 0,	0,		80,		3),
		new MstBuilding(92	, 2, 1, 9, "b92"	, 2,	0,		7500,	0, 1,	12, 2, 0,	0,		160,	3),
		new MstBuilding(93	, 2, 1, 9, "b93"	, 3,	0,		16500,	0, 1,	20, 2, 0,	0,		320,	3),
		new MstBuilding(94	, 2, 1, 9, "b94"	, 1,	0,		3000,	0, 1,	4, 2, 0,	0, 		80,		4),
		new MstBuilding(95	, 2, 1, 9, "b95"	, 2,	0,		7500,	0, 1,	12, 2, 0,	0, 		160,	4),
		new MstBuilding(96	, 2, 1, 9, "b96"	, 3,	0,		16500,	0, 1,	20, 2, 0,	0,		320,	4),

		new MstBuilding(97 	, 2, 5, 10, "b97"	, 1,	0,		3000,	0, 1,	4, 2, 0,	0,		80,		3),
		new MstBuilding(98 	, 2, 5, 10, "b98"	, 2,	0,		7500,	0, 1,	12, 2, 0,	0,		160,	3),
		new MstBuilding(99 	, 2, 5, 10, "b99"	, 3,	0,		16500,	0, 1,	20, 2, 0,	0,		320,	3),
		new MstBuilding(100, 2, 5, 11, "b100"	, 1,	0,		3000,	0, 1,	-1, 2, 0,	0,		80,		1),
		new MstBuilding(101, 2, 5, 11, "b101"	, 2,	0,		7500,	0, 1,	14, 2, 0,	0,		160,	1),
		new MstBuilding(102, 2, 5, 11, "b102"	, 3,	0,		16500,	0, 1,	22, 2, 0,	0,		320,	1),
		new MstBuilding(103, 2, 5, 12, "b103" 	, 1,	0,		3000,	0, 1,	6, 2, 0,	0,		80,		2),
		new MstBuilding(104, 2, 5, 12, "b104" 	, 2,	0,		7500,	0, 1,	14, 2, 0,	0,		160,	2),
		new MstBuilding(105, 2, 5, 12, "b105" 	, 3,	0,		16500,	0, 1,	22, 2, 0,	0,		320,	2),
		new MstBuilding(106, 2, 5, 13, "b106"	, 1,	1,		10,		0, 1,	6, 2, 0,	0,		110,	3),
		new MstBuilding(107, 2, 5, 13, "b107"	, 2,	1,		25,		0, 1,	14, 2, 0,	0,		220,	3),
		new MstBuilding(108, 2, 5, 13, "b108"	, 3,	1,		55,		0, 1,	22, 2, 0,	0,		440,	3),
		new MstBuilding(109, 2, 5, 14, "b109"	, 1,	0,		3000,	0, 1,	6, 2, 0,	0, 		80,		4),
		new MstBuilding(110, 2, 5, 14, "b110"	, 2,	0,		7500,	0, 1,	14, 2, 0,	0, 		160,	4),
		new MstBuilding(111, 2, 5, 14, "b111"	, 3,	0,		16500,	0, 1,	22, 2, 0,	0,		320,	4),

		new MstBuilding(112, 2, 3, 15, "b112"	, 1,	0,		3000,	0, 1,	9, 2, 0,	0,		80,		1),
		new MstBuilding(113, 2, 3, 15, "b113"	, 2,	0,		7500,	0, 1,	17, 2, 0,	0,		160,	1),
		new MstBuilding(114, 2, 3, 15, "b114"	, 3,	0,		16500,	0, 1,	25, 2, 0,	0,		320,	1),
		new MstBuilding(115, 2, 3, 15, "b115"	, 1,	0,		3000,	0, 1,	9, 2, 0,	0,		80,		2),
		new MstBuilding(116, 2, 3, 15, "b116"	, 2,	0,		7500,	0, 1,	17, 2, 0,	0,		160,	2),
		new MstBuilding(117, 2, 3, 15, "b117"	, 3,	0,		16500,	0, 1,	25, 2, 0,	0,		320,	2),
		new MstBuilding(118, 2, 3, 15, "b118"	, 1,	0,		3000,	0, 1,	9, 2, 0,	0,		80,		3),
		new MstBuilding(119, 2, 3, 15, "b119"	, 2,	0,		7500,	0, 1,	17, 2, 0,	0,		160,	3),
		new MstBuilding(120, 2, 3, 15, "b120"	, 3,	0,		16500,	0, 1,	25, 2, 0,	0,		320,	3),
		new MstBuilding(121, 2, 3, 15, "b121"	, 1,	0,		3000,	0, 1,	9, 2, 0,	0, 		80,		4),
		new MstBuilding(122, 2, 3, 15, "b122"	, 2,	0,		7500,	0, 1,	17, 2, 0,	0, 		160,	4),
		new MstBuilding(123, 2, 3, 15, "b123"	, 3,	0,		16500,	0, 1,	25, 2, 0,	0,		320,	4),

		new MstBuilding(124, 2, 5, 16, "b124"	, 1,	1,		10,		0, 1,	12, 2, 0,	0,		110,	1),
		new MstBuilding(125, 2, 5, 16, "b125"	, 2,	1,		25,		0, 1,	20, 2, 0,	0,		220,	1),
		new MstBuilding(126, 2, 5, 16, "b126"	, 3,	1,		55,		0, 1,	28, 2, 0,	0,		440,	1),
		new MstBuilding(127, 2, 5, 17, "b127"	, 1,	1,		10,		0, 1,	12, 2, 0,	0,		110,	2),
		new MstBuilding(128, 2, 5, 17, "b128"	, 2,	1,		25,		0, 1,	20, 2, 0,	0,		220,	2),
		new MstBuilding(129, 2, 5, 17, "b129"	, 3,	1,		55,		0, 1,	28, 2, 0,	0,		440,	2),
		new MstBuilding(130, 2, 5, 18, "b130"	, 1,	0,		3000,	0, 1,	12, 2, 0,	0,		80,		3),
		new MstBuilding(131, 2, 5, 18, "b131"	, 2,	0,		7500,	0, 1,	-1, 2, 0,	0,		160,	3),
		new MstBuilding(132, 2, 5, 18, "b132"	, 3,	0,		16500,	0, 1,	28, 2, 0,	0,		320,	3),
		new MstBuilding(133, 2, 5, 19, "b133"	, 1,	0,		3000,	0, 1,	-1, 2, 0,	0, 		80,		4),
		new MstBuilding(134, 2, 5, 19, "b134"	, 2,	0,		7500,	0, 1,	20, 2, 0,	0, 		160,	4),
		new MstBuilding(135, 2, 5, 19, "b135"	, 3,	0,		16500,	0, 1,	28, 2, 0,	0,		320,	4),

		new MstBuilding(136, 2, 6, 20, "b136"	, 1,	1,		10,		1, 1,	15, 0, 0,	0,		110,	1),
		new MstBuilding(137, 2, 6, 20, "b137"	, 2,	1,		25,		1, 1,	23, 0, 0,	0,		220,	1),
		new MstBuilding(138, 2, 6, 20, "b138"	, 3,	1,		55,		1, 1,	31, 0, 0,	0,		440,	1),
		new MstBuilding(139, 2, 6, 20, "b139"	, 1,	1,		10,		1, 1,	15, 0, 0,	0,		110,	4),
		new MstBuilding(140, 2, 6, 20, "b140"	, 2,	1,		25,		1, 1,	23, 0, 0,	0,		220,	4),
		new MstBuilding(141, 2, 6, 20, "b141"	, 3,	1,		55,		1, 1,	31, 0, 0,	0,		440,	4),
		new MstBuilding(142, 2, 6, 21, "b142"	, 1,	0,		3000,	1, 1,	15, 0, 0,	0,		80,		2),
		new MstBuilding(143, 2, 6, 21, "b143"	, 2,	0,		7500,	1, 1,	23, 0, 0,	0,		160,	2),
		new MstBuilding(144, 2, 6, 21, "b144"	, 3,	0,		16500,	1, 1,	31, 0, 0,	0,		320,	2),
		new MstBuilding(145, 2, 6, 21, "b145"	, 1,	0,		3000,	1, 1,	15, 0, 0,	0,		80,		3),
		new MstBuilding(146, 2, 6, 21, "b146"	, 2,	0,		7500,	1, 1,	23, 0, 0,	0,		160,	3),
		new MstBuilding(147, 2, 6, 21, "b147"	, 3,	0,		16500,	1, 1,	31, 0, 0,	0,		320,	3),
		new MstBuilding(148, 2, 6, 22, "b148"	, 1,	1,		10,		1, 1,	-1, 0, 0,	0,		110,	3),
		new MstBuilding(149, 2, 6, 22, "b149"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	3),
		new MstBuilding(150, 2, 6, 22, "b150"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	3),
		new MstBuilding(151, 2, 6, 22, "b151"	, 1,	1,		10, 	1, 1,	20, 0, 0,	0,		110,	4),
		new MstBuilding(152, 2, 6, 22, "b152"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	4),
		new MstBuilding(153, 2, 6, 22, "b153"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	4),

		new MstBuilding(154, 2, 6, 23, "b154"	, 1,	1,		10,		1, 1,	20, 0, 0,	0,		110,	1),
		new MstBuilding(155, 2, 6, 23, "b155"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	1),
		new MstBuilding(156, 2, 6, 23, "b156"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	1),
		new MstBuilding(157, 2, 6, 23, "b157"	, 1,	1,		10,		1, 1,	20, 0, 0,	0,		110,	2),
		new MstBuilding(158, 2, 6, 23, "b158"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	2),
		new MstBuilding(159, 2, 6, 23, "b159"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	2),
		new MstBuilding(160, 2, 6, 23, "b160"	, 1,	1,		10,		1, 1,	20, 0, 0,	0,		110,	3),
		new MstBuilding(161, 2, 6, 23, "b161"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	3),
		new MstBuilding(162, 2, 6, 23, "b162"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	3),
		new MstBuilding(163, 2, 6, 23, "b163"	, 1,	1,		10,		1, 1,	20, 0, 0,	0,		110,	4),
		new MstBuilding(164, 2, 6, 23, "b164"	, 2,	1,		25,		1, 1,	28, 0, 0,	0,		220,	4),
		new MstBuilding(165, 2, 6, 23, "b165"	, 3,	1,		55,		1, 1,	36, 0, 0,	0,		440,	4),

		new MstBuilding(166, 2, 7, 24, "b166"	, 1,	0,		3000,	0, 1,	25, 0, 0,	0,		80,		1),
		new MstBuilding(167, 2, 7, 24, "b167"	, 2,	0,		7500,	0, 1,	-1, 0, 0,	0,		160,	1),
		new MstBuilding(168, 2, 7, 24, "b168"	, 3,	0,		16500,	0, 1,	41, 0, 0,	0,		320,	1),
		new MstBuilding(169, 2, 7, 24, "b169"	, 1,	0,		3000,	0, 1,	25, 0, 0,	0,		80,		2),
		new MstBuilding(170, 2, 7, 24, "b170"	, 2,	0,		7500,	0, 1,	33, 0, 0,	0,		160,	2),
		new MstBuilding(171, 2, 7, 24, "b171"	, 3,	0,		16500,	0, 1,	41, 0, 0,	0,		320,	2),

		new MstBuilding(172, 2, 3, 25, "b172"	, 1,	1,		10,		0, 1,	25, 0, 0,	0,		110,	1),
		new MstBuilding(173, 2, 3, 25, "b173"	, 2,	1,		25,		0, 1,	33, 0, 0,	0,		220,	1),
		new MstBuilding(174, 2, 3, 25, "b174"	, 3,	1,		55,		0, 1,	41, 0, 0,	0,		440,	1),
		new MstBuilding(175, 2, 3, 25, "b175"	, 1,	1,		10,		0, 1,	25, 0, 0,	0,		110,	2),
		new MstBuilding(176, 2, 3, 25, "b176"	, 2,	1,		25,		0, 1,	33, 0, 0,	0,		220,	2),
		new MstBuilding(177, 2, 3, 25, "b177"	, 3,	1,		55,		0, 1,	41, 0, 0,	0,		440,	2),
		new MstBuilding(178, 2, 3, 25, "b178"	, 1,	1,		10,		0, 1,	25, 0, 0,	0,		110,	3),
		new MstBuilding(179, 2, 3, 25, "b179"	, 2,	1,		25,		0, 1,	33, 0, 0,	0,		220,	3),
		new MstBuilding(180, 2, 3, 25, "b180"	, 3,	1,		55,		0, 1,	-1, 0, 0,	0,		440,	3),
		new MstBuilding(181, 2, 3, 25, "b181"	, 1,	1,		10,		0, 1,	25, 0, 0,	0,		110,	4),
		new MstBuilding(182, 2, 3, 25, "b182"	, 2,	1,		25,		0, 1,	33, 0, 0,	0,		220,	4),
		new MstBuilding(183, 2, 3, 25, "b183"	, 3,	1,		55,		0, 1,	41, 0, 0,	0,		440,	4),

		new MstBuilding(184, 2, 7, 26, "b184"	, 1,	1,		10,		0, 1,	30, 3, 0,	0,		110,	4),
		new MstBuilding(185, 2, 7, 26, "b185"	, 2,	1,		25,		0, 1,	38, 3, 0,	0,		220,	4),
		new MstBuilding(186, 2, 7, 26, "b186"	, 3,	1,		55,		0, 1,	46, 3, 0,	0,		440,	4),

		new MstBuilding(187, 2, 2, 27, "b187"	, 1,	2,		100,	0, 1,	30, 2, 0,	0,		130,	1),
		new MstBuilding(188, 2, 2, 27, "b188"	, 2,	2,		250,	0, 1,	38, 2, 0,	0,		260,	1),
		new MstBuilding(189, 2, 2, 27, "b189"	, 3,	2,		550,	0, 1,	46, 2, 0,	0,		520,	1),
		new MstBuilding(190, 2, 2, 27, "b190"	, 1,	1,		50, 	0, 1,	-1, 2, 0,	0,		110,	2),
		new MstBuilding(191, 2, 2, 27, "b191"	, 2,	1,		125,	0, 1,	-1, 2, 0,	0,		220,	2),
		new MstBuilding(192, 2, 2, 27, "b192"	, 3,	1,		275,	0, 1,	-1, 2, 0,	0,		440,	2),
		new MstBuilding(193, 2, 2, 27, "b193"	, 1,	2,		100,	0, 1,	30, 2, 0,	0,		130,	3),
		new MstBuilding(194, 2, 2, 27, "b194"	, 2,	2,		250,	0, 1,	38, 2, 0,	0,		260,	3),
		new MstBuilding(195, 2, 2, 27, "b195"	, 3,	2,		550,	0, 1,	46, 2, 0,	0,		520,	3),
		new MstBuilding(196, 2, 2, 27, "b196"	, 1,	1,		50,		0, 1,	-1, 2, 0,	0,		110,	4),
		new MstBuilding(197, 2, 2, 27, "b197"	, 2,	1,		125,	0, 1,	-1, 2, 0,	0,		220,	4),
		new MstBuilding(198, 2, 2, 27, "b198"	, 3,	1,		275,	0, 1,	-1, 2, 0,	0,		440,	4),

		new MstBuilding(199, 2, 3, 28, "b199"	, 1,	0,		3000,	0, 1,	36, 2, 0,	0,		80,		1),
		new MstBuilding(200, 2, 3, 28, "b200"	, 2,	0,		7500,	0, 1,	44, 2, 0,	0,		160,	1),
		new MstBuilding(201, 2, 3, 28, "b201"	, 3,	0,		16500,	0, 1,	52, 2, 0,	0,		320,	1),
		new MstBuilding(202, 2, 3, 28, "b202"	, 1,	0,		3000,	0, 1,	36, 2, 0,	0,		80,		2),
		new MstBuilding(203, 2, 3, 28, "b203"	, 2,	0,		7500,	0, 1,	44, 2, 0,	0,		160,	2),
		new MstBuilding(204, 2, 3, 28, "b204"	, 3,	0,		16500,	0, 1,	52, 2, 0,	0,		320,	2),
		new MstBuilding(205, 2, 3, 28, "b205"	, 1,	0,		3000,	0, 1,	36, 2, 0,	0,		80,		3),
		new MstBuilding(206, 2, 3, 28, "b206"	, 2,	0,		7500,	0, 1,	44, 2, 0,	0,		160,	3),
		new MstBuilding(207, 2, 3, 28, "b207"	, 3,	0,		16500,	0, 1,	52, 2, 0,	0,		320,	3),
		new MstBuilding(208, 2, 3, 28, "b208"	, 1,	0,		3000,	0, 1,	36, 2, 0,	0,		80,		4),
		new MstBuilding(209, 2, 3, 28, "b209"	, 2,	0,		7500,	0, 1,	44, 2, 0,	0,		160,	4),
		new MstBuilding(210, 2, 3, 28, "b210"	, 3,	0,		16500,	0, 1,	52, 2, 0,	0,		320,	4),
		new MstBuilding(211, 2, 1, 29, "b211"	, 1,	1,		10,		0, 1,	42, 2, 0,	0,		110,	1),
		new MstBuilding(212, 2, 1, 29, "b212"	, 2,	1,		25,		0, 1,	-1, 2, 0,	0,		220,	1),
		new MstBuilding(213, 2, 1, 29, "b213"	, 3,	1,		55,		0, 1,	58, 2, 0,	0,		440,	1),
		new MstBuilding(214, 2, 7, 30, "b214"	, 1,	1,		10,		0, 1,	42, 2, 0,	0,		110,	2),
		new MstBuilding(215, 2, 7, 30, "b215"	, 2,	1,		25,		0, 1,	50, 2, 0,	0,		220,	2),
		new MstBuilding(216, 2, 7, 30, "b216"	, 3,	1,		55,		0, 1,	58, 2, 0,	0,		440,	2),
		new MstBuilding(217, 2, 1, 31, "b217"	, 1,	1,		10,		0, 1,	50, 0, 0,	0,		110,	1),
		new MstBuilding(218, 2, 1, 31, "b218"	, 2,	1,		25,		0, 1,	50, 0, 0,	0,		220,	1),
		new MstBuilding(219, 2, 1, 31, "b219"	, 3,	1,		55,		0, 1,	64, 0, 0,	0,		440,	1),
		new MstBuilding(220, 2, 1, 31, "b220"	, 1,	1,		10,		0, 1,	50, 0, 0,	0,		110,	2),
		new MstBuilding(221, 2, 1, 31, "b221"	, 2,	1,		25,		0, 1,	50, 0, 0,	0,		220,	2),
		new MstBuilding(222, 2, 1, 31, "b222"	, 3,	1,		55,		0, 1,	64, 0, 0,	0,		440,	2),
		new MstBuilding(223, 2, 1, 31, "b223"	, 1,	1,		10,		0, 1,	50, 0, 0,	0,		110,	3),
		new MstBuilding(224, 2, 1, 31, "b224"	, 2,	1,		25,		0, 1,	50, 0, 0,	0,		220,	3),
		new MstBuilding(225, 2, 1, 31, "b225"	, 3,	1,		55,		0, 1,	64, 0, 0,	0,		440,	3),
		new MstBuilding(226, 2, 1, 31, "b226"	, 1,	1,		10,		0, 1,	50, 0, 0,	0,		110,	4),
		new MstBuilding(227, 2, 1, 31, "b227"	, 2,	1,		25,		0, 1,	50, 0, 0,	0,		220,	4),
		new MstBuilding(228, 2, 1, 31, "b228"	, 3,	1,		55,		0, 1,	64, 0, 0,	0,		440,	4),
		new MstBuilding(229, 2, 2, 32, "b229"	, 1,	1,		10,		0, 1,	58, 2, 0,	0,		110,	4),
		new MstBuilding(230, 2, 2, 32, "b230"	, 2,	1,		25,		0, 1,	58, 2, 0,	0,		220,	4),
		new MstBuilding(231, 2, 2, 32, "b231"	, 3,	1,		55,		0, 1,	64, 2, 0,	0,		440,	4),
		new MstBuilding(232, 2, 2, 32, "b232"	, 1,	1,		10,		0, 1,	58, 2, 0,	0,		110,	1),
		new MstBuilding(233, 2, 2, 32, "b233"	, 2,	1,		25,		0, 1,	-1, 2, 0,	0,		220,	1),
		new MstBuilding(234, 2, 2, 32, "b234"	, 3,	1,		55,		0, 1,	64, 2, 0,	0,		440,	1),
		new MstBuilding(235, 2, 2, 32, "b235"	, 1,	1,		10,		0, 1,	58, 2, 0,	0,		110,	3),
		new MstBuilding(236, 2, 2, 32, "b236"	, 2,	1,		25,		0, 1,	58, 2, 0,	0,		220,	3),
		new MstBuilding(237, 2, 2, 32, "b237"	, 3,	1,		55,		0, 1,	64, 2, 0,	0,		440,	3),
		new MstBuilding(238, 2, 2, 32, "b238"	, 1,	1,		10,		0, 1,	58, 2, 0,	0,		110,	2),
		new MstBuilding(239, 2, 2, 32, "b239"	, 2,	1,		25,		0, 1,	58, 2, 0,	0,		220,	2),
		new MstBuilding(240, 2, 2, 32, "b240"	, 3,	1,		55,		0, 1,	64, 2, 0,	0,		440,	2),

		// カテゴリ3 壁紙(背景)

		new MstBuilding(241, 3, 1, 33, "b241"	, 0,	3,		10,		0, 0,	0, 0, 0,	0,		0,		1),
		new MstBuilding(242, 3, 1, 34, "b242"	, 0,	3,		10,		0, 0,	10, 0, 0,	0,		0,		1),
		new MstBuilding(243, 3, 2, 33, "b243"	, 0,	3,		10,		0, 0,	0, 0, 0,	0,		0,		1),
		new MstBuilding(244, 3, 2, 34, "b244"	, 0,	3,		10,		0, 0,	10, 0, 0,	0,		0,		1),
		new MstBuilding(245, 3, 1, 35, "b245"	, 0,	3,		10,		0, 0,	20, 0, 0,	0,		0,		2),
		new MstBuilding(246, 3, 1, 36, "b246"	, 0,	3,		10,		0, 0,	20, 0, 0,	0,		0,		2),
		new MstBuilding(247, 3, 2, 35, "b247"	, 0,	3,		15,		0, 0,	20, 0, 0,	0,		0,		2),
		new MstBuilding(248, 3, 2, 36, "b248"	, 0,	3,		15,		0, 0,	20, 0, 0,	0,		0,		2),
		new MstBuilding(249, 3, 1, 37, "b249"	, 0,	3,		15,		0, 0,	30, 0, 0,	0,		0,		3),
		new MstBuilding(250, 3, 1, 38, "b250"	, 0,	3,		15,		0, 0,	30, 0, 0,	0,		0,		3),
		new MstBuilding(251, 3, 2, 37, "b251"	, 0,	3,		15,		0, 0,	30, 0, 0,	0,		0,		3),
		new MstBuilding(252, 3, 2, 38, "b252"	, 0,	3,		15,		0, 0,	30, 0, 0,	0,		0,		3),
		new MstBuilding(253, 3, 1, 39, "b253"	, 0,	3,		15,		0, 0,	40, 0, 0,	0,		0,		4),
		new MstBuilding(254, 3, 1, 40, "b254"	, 0,	3,		15,		0, 0,	40, 0, 0,	0,		0,		4),
		new MstBuilding(255, 3, 2, 39, "b255"	, 0,	3,		15,		0, 0,	40, 0, 0,	0,		0,		4),
		new MstBuilding(256, 3, 2, 40, "b256"	, 0,	3,		15,		0, 0,	40, 0, 0,	0,		0,		4),
		new MstBuilding(257, 3, 1, 41, "b257"	, 0,	3,		15,		0, 0,	70, 0, 0,	0,		0,		2),
		new MstBuilding(258, 3, 1, 42, "b258"	, 0,	3,		15,		0, 0,	70, 0, 0,	0,		0,		3),
		new MstBuilding(259, 3, 2, 41, "b259"	, 0,	3,		20,		0, 0,	70, 0, 0,	0,		0,		2),
		new MstBuilding(260, 3, 2, 42, "b260"	, 0,	3,		20,		0, 0,	70, 0, 0,	0,		0,		3),
		new MstBuilding(261, 3, 1, 43, "b261"	, 0,	3,		20,		0, 0,	100, 0, 0,	0,		0,		1),
		new MstBuilding(262, 3, 1, 44, "b262"	, 0,	3,		20,		0, 0,	100, 0, 0,	0,		0,		2),
		new MstBuilding(263, 3, 1, 45, "b263"	, 0,	3,		20,		0, 0,	120, 0, 0,	0,		0,		3),
		new MstBuilding(264, 3, 1, 46, "b264"	, 0,	3,		20,		0, 0,	120, 0, 0,	0,		0,		4),
		new MstBuilding(265, 3, 2, 43, "b265"	, 0,	3,		20,		0, 0,	100, 0, 0,	0,		0,		1),
		new MstBuilding(266, 3, 2, 44, "b266"	, 0,	3,		20,		0, 0,	100, 0, 0,	0,		0,		2),
		new MstBuilding(267, 3, 2, 45, "b267"	, 0,	3,		20,		0, 0,	120, 0, 0,	0,		0,		3),
		new MstBuilding(268, 3, 2, 46, "b268"	, 0,	3,		20,		0, 0,	120, 0, 0,	0,		0,		4),
		new MstBuilding(269, 3, 1, 47, "b269"	, 0,	3,		20,		0, 0,	150, 0, 0,	0,		0,		1),
		new MstBuilding(270, 3, 1, 48, "b270"	, 0,	3,		20,		0, 0,	150, 0, 0,	0,		0,		4),
		new MstBuilding(271, 3, 2, 47, "b271"	, 0,	3,		20,		0, 0,	150, 0, 0,	0,		0,		1),
		new MstBuilding(272, 3, 2, 48, "b272"	, 0,	3,		20,		0, 0,	150, 0, 0,	0,		0,		4),
		new MstBuilding(273, 3, 1, 49, "b273"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		1),
		new MstBuilding(274, 3, 1, 50, "b274"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		2),
		new MstBuilding(275, 3, 1, 51, "b275"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		3),
		new MstBuilding(276, 3, 1, 52, "b276"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		4),
		new MstBuilding(277, 3, 2, 49, "b277"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		1),
		new MstBuilding(278, 3, 2, 50, "b278"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		2),
		new MstBuilding(279, 3, 2, 51, "b279"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		3),
		new MstBuilding(280, 3, 2, 52, "b280"	, 0,	3,		20,		0, 0,	10, 0, 0,	0,		0,		4),
		new MstBuilding(281, 3, 1, 53, "b281"	, 0,	3,		25,		0, 0,	180, 0, 0,	0,		0,		2),
		new MstBuilding(282, 3, 1, 54, "b282"	, 0,	3,		25,		0, 0,	180, 0, 0,	0,		0,		3),
		new MstBuilding(283, 3, 2, 53, "b283"	, 0,	3,		25,		0, 0,	200, 0, 0,	0,		0,		2),
		new MstBuilding(284, 3, 2, 54, "b284"	, 0,	3,		25,		0, 0,	200, 0, 0,	0,		0,		3),
		new MstBuilding(285, 3, 1, 55, "b285"	, 0,	3,		30,		0, 0,	250, 0, 0,	0,		0,		1),
		new MstBuilding(286, 3, 1, 56, "b286"	, 0,	3,		30,		0, 0,	250, 0, 0,	0,		0,		4),
		new MstBuilding(287, 3, 2, 55, "b287"	, 0,	3,		30,		0, 0,	280, 0, 0,	0,		0,		1),
		new MstBuilding(288, 3, 2, 56, "b288"	, 0,	3,		30,		0, 0,	280, 0, 0,	0,		0,		4),
	};

    /// <summary>
    /// Returns every building whose numeric category belongs to the given enum member, in table
    /// order. The switch first converts the member into one or two numeric categories, and a single
    /// pass over BuildingList then keeps the rows whose category is in that set. Each call builds a
    /// new list, but the MstBuilding objects in it are the same instances held in BuildingList,
    /// because MstBuilding is a reference type (GetMstBuilding can return null for it). A change
    /// made to a returned building is therefore seen by every later lookup.
    /// </summary>
    public static List<MstBuilding> GetMstBuildingFromCategory(BuildingCategory category) {
        List<int> categoryList = new List<int>();
        switch(category) {
        case BuildingCategory.Toy:
            categoryList.Add(1);
            break;
        case BuildingCategory.Furniture:
            categoryList.Add(2);
            break;
        // Interior is the only member that spans two numeric categories, 3 and 4. Rows with either
        // value are returned together, interleaved in their table order.
        case BuildingCategory.Interior:
            categoryList.Add(3);
            categoryList.Add(4);
            break;
        }

        List<MstBuilding> retList = new List<MstBuilding>();
        for(int i = 0, n = BuildingList.Count; i < n; ++i) {
            // categoryList holds at most two values, so Contains costs at most two comparisons per
            // row. The whole method is linear in the size of BuildingList.
            if(categoryList.Contains(BuildingList[i].category)) {
                retList.Add(BuildingList[i]);
            }
        }
        return retList;
    }
    
    /// <summary>
    /// カテゴリ&タイプからマスタ情報群を取得
    /// </summary>
    /// <param name="category">カテゴリ</param>
    /// <param name="type">タイプ</param>
    /// <returns>マスタ情報群</returns>
    public static List<MstBuilding> GetMstBuildingFromCategoryAndType(BuildingCategory category, int type)
    {
        // Narrows the category result by an exact int match on type, keeping table order. A type
        // that exists in no row of the category, or the Max category, yields an empty list rather
        // than null, so callers can iterate the result without a null check.
        List<MstBuilding> mstBuildingList = GetMstBuildingFromCategory(category);
        List<MstBuilding> retList = new List<MstBuilding>();
        for (int i = 0, n = mstBuildingList.Count; i < n; ++i)
        {
            if (mstBuildingList[i].type == type)
            {
                retList.Add(mstBuildingList[i]);
            }
        }

        return retList;
    }

    /// <summary>
    /// 建物情報
    /// </summary>
    /// <param name="id">建物ID</param>
    /// <returns>建物情報</returns>
    public static MstBuilding GetMstBuilding(int id)
    {
        // A linear scan that returns the first row whose id matches. If two rows ever shared an
        // id, the later one could never be found through this method.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].id == id)
            {
                return BuildingList[i];
            }
        }

        // Returns null when no row has this id. Callers must check for it, as GetConvertPadPoint
        // does, before reading any field.
        return null;
    }

    /// <summary>
    /// Looks the building up by id and turns its rarity into conversion points: rarity 1 gives 2,
    /// rarity 2 gives 4 and rarity 3 gives 6. An unknown id and any other rarity value both give 0,
    /// so a result of 0 does not tell the caller which of those two cases happened.
    /// </summary>
    public static int GetConvertPadPoint(int mstId) {
        MstBuilding mstBuilding = GetMstBuilding(mstId);
        if(mstBuilding == null) {
            return 0;
        }

        switch(mstBuilding.rare) {
        case 1: return 2;
        case 2: return 4;
        case 3: return 6;
        }

        // Reached for rarity values outside 1 to 3, for example 0. The method then returns the
        // same 0 as for an unknown id.
        return 0;
    }

    /// <summary>
    /// True only for category 1 together with a type of 1, 2 or 3. Any other type in category 1,
    /// and every row of another category, gives false. The argument is dereferenced without a
    /// check, so passing null throws NullReferenceException.
    /// </summary>
    public static bool CheckAnimationFurniture(MstBuilding mstBuilding) {
        return mstBuilding.category == 1 && (mstBuilding.type == 1 || mstBuilding.type == 2 || mstBuilding.type == 3);
    }

    //--------------
    //
    // ねこ
    //
    //--------------
    public static readonly List<MstCat> CatList = new List<MstCat>{
		//	id, name, sex, element1(主属性), element2(副属性)
		new MstCat(1 	, "a1"		, 0, 1, 7),
		new MstCat(2 	, "a2"		, 0, 4, 8),
		new MstCat(3 	, "a3"		, 0, 1, 5),
		new MstCat(4 	, "a4"		, 0, 2, 6),
		new MstCat(5 	, "a5"		, 0, 4, 5),
		new MstCat(6 	, "a6"		, 0, 4, 7),
		new MstCat(7 	, "a7"		, 0, 2, 8),
		new MstCat(8 	, "a8"		, 0, 3, 5),
		new MstCat(9 	, "a9"		, 0, 1, 5),
		new MstCat(10	, "a10"		, 0, 1, 6),
		new MstCat(11	, "a11"		, 0, 3, 5),
		new MstCat(12	, "a12"		, 1, 2, 6),
		new MstCat(13	, "a13"		, 0, 4, 6),
		new MstCat(14	, "a14"		, 0, 2, 8),
		new MstCat(15	, "a15"		, 0, 2, 8),
		new MstCat(16	, "a16"		, 1, 3, 8),
		new MstCat(17	, "a17"		, 0, 1, 5),
		new MstCat(18	, "a18"		, 1, 1, 8),
		new MstCat(19	, "a19"		, 0, 3, 5),
		new MstCat(20	, "a20"		, 1, 1, 7),
		new MstCat(21	, "a21"		, 0, 4, 6),
		new MstCat(22	, "a22"		, 1, 3, 5),
		new MstCat(23	, "a23"		, 0, 2, 5),
		new MstCat(24	, "a24"		, 0, 4, 6),
		new MstCat(25	, "a25"		, 0, 3, 5),
		new MstCat(26	, "a26"		, 0, 3, 8),
		new MstCat(27	, "a27"		, 0, 4, 6),
		new MstCat(28	, "a28"		, 0, 4, 6),
		new MstCat(29	, "a29"		, 0, 1, 7),
		new MstCat(30	, "a30"		, 0, 1, 7),
		new MstCat(31	, "a31"		, 0, 4, 7),
		new MstCat(32	, "a32"		, 0, 2, 6),
		new MstCat(33	, "a33"		, 1, 2, 8),
		new MstCat(34	, "a34"		, 1, 4, 5),
		new MstCat(35	, "a35"		, 1, 2, 8),
		new MstCat(36	, "a36"		, 1, 4, 6),
		new MstCat(37	, "a37"		, 1, 2, 5),
		new MstCat(38	, "a38"		, 1, 3, 7),
		new MstCat(39	, "a39"		, 1, 2, 5),
		new MstCat(40	, "a40"		, 1, 3, 7),
		new MstCat(41	, "a41"		, 1, 4, 7),
		new MstCat(42	, "a42"		, 1, 3, 7),
		new MstCat(43	, "a43"		, 1, 2, 6),
		new MstCat(44	, "a44"		, 1, 1, 7),
		new MstCat(45	, "a45"		, 1, 1, 8),
		new MstCat(46	, "a46"		, 1, 3, 8),
		new MstCat(47	, "a47"		, 1, 3, 7),
		new MstCat(48	, "a48"		, 1, 1, 7),
		new MstCat(49	, "a49"		, 1, 3, 8),
		new MstCat(50	, "a50"		, 1, 2, 6),
    };

    //--------------
    //
    // コンテスト
    //
    //--------------
    public static readonly List<MstContest> ContestList = new List<MstContest> {
        new MstContest(1	, 1, 1, "c1"	, 1,	-1	, 0 	, string.Empty, 2, 2,	586, 335, 251	, 1, 0),
		new MstContest(2	, 1, 1, "c2"	, 1,	1	, 0 	, string.Empty, 2, 2,	586, 335, 251	, 2, 0),
		new MstContest(3	, 1, 1, "c3"	, 1,	2	, 0 	, string.Empty, 2, 2,	586, 335, 251	, 3, 0),
		new MstContest(4	, 1, 1, "c4"	, 1,	3	, 0 	, string.Empty, 2, 2,	586, 335, 251	, 4, 0),
		new MstContest(5	, 2, 1, "c1"	, 1,	4	, 0 	, string.Empty, 2, 2,	614, 363, 279	, 1, 0),
		new MstContest(6	, 2, 1, "c2"	, 1,	5	, 0 	, string.Empty, 2, 2,	614, 363, 279	, 2, 0),
		new MstContest(7	, 2, 1, "c3"	, 1,	6	, 0 	, string.Empty, 2, 2,	614, 363, 279	, 3, 0),
		new MstContest(8	, 2, 1, "c4"	, 1,	7	, 0 	, string.Empty, 2, 2,	614, 363, 279	, 4, 0),
		new MstContest(9	, 3, 1, "c1"	, 1,	8	, 4 	, "1_1,2_1", 2, 2, 1144, 781, 642, 1, 0),
		new MstContest(10	, 3, 1, "c2"	, 1,	9	, 4 	, "1_1,2_1", 2, 2, 1144, 781, 642, 2, 0),
		new MstContest(11	, 3, 1, "c3"	, 1,	10	, 4 	, "1_1,2_1", 2, 2, 1144, 781, 642, 3, 0),
		new MstContest(12	, 3, 1, "c4"	, 1,	11	, 4 	, "1_1,2_1", 2, 2, 1144, 781, 642, 4, 0),
		new MstContest(13	, 4, 1, "c1"	, 1,	12	, 4 	, "1_1,2_1", 2, 2, 1172, 809, 670, 1, 0),
		new MstContest(14	, 4, 1, "c2"	, 1,	13	, 4	    , "1_1,2_1", 2, 2, 1172, 809, 670, 2, 0),
		new MstContest(15	, 4, 1, "c3"	, 1,	14	, 4	    , "1_1,2_1", 2, 2, 1172, 809, 670, 3, 0),
		new MstContest(16	, 4, 1, "c4"	, 1,	15	, 4 	, "1_1,2_1", 2, 2, 1172, 809, 670, 4, 0),
		new MstContest(17	, 1, 2, "c5"	, 1,	16	, 5 	, "3_1,4_1", 2, 2, 893, 519	, 374, 1, 5), // ここからカテゴリ２
		new MstContest(18	, 1, 2, "c6"	, 1,	17	, 5 	, "3_1,4_1", 2, 2, 893, 519	, 374, 2, 6),
		new MstContest(19	, 1, 2, "c7"	, 1,	18	, 5 	, "3_1,4_1", 2, 2, 893, 519	, 374, 3, 7),
		new MstContest(20	, 1, 2, "c8"	, 1,	19	, 5 	, "3_1,4_1", 2, 2, 893, 519	, 374, 4, 8),
		new MstContest(21	, 2, 2, "c5"	, 1,	20	, 5 	, "3_1,4_1", 2, 2, 951, 576	, 432, 1, 6),
		new MstContest(22	, 2, 2, "c6"	, 1,	21	, 5 	, "3_1,4_1", 2, 2, 951, 576	, 432, 2, 7),
		new MstContest(23	, 2, 2, "c7"	, 1,	22	, 5 	, "3_1,4_1", 2, 2, 951, 576	, 432, 3, 8),
		new MstContest(24	, 2, 2, "c8"	, 1,	23	, 5 	, "3_1,4_1", 2, 2, 951, 576	, 432, 4, 5),
		new MstContest(25	, 3, 2, "c5"	, 1,	24	, 6 	, "1_1,2_1", 2, 2, 1296, 1008, 778, 1, 7),
		new MstContest(26	, 3, 2, "c6"	, 1,	25	, 6	    , "1_1,2_1", 2, 2, 1296, 1008, 778, 2, 8),
		new MstContest(27	, 3, 2, "c7"	, 1,	26	, 6		, "1_1,2_1", 2, 2, 1296, 1008, 778, 3, 5),
		new MstContest(28	, 3, 2, "c8"	, 1,	27	, 6 	, "1_1,2_1", 2, 2, 1296, 1008, 778, 4, 6),
		new MstContest(29	, 4, 2, "c5"	, 1,	28	, 6 	, "1_1,2_1", 2, 2, 1354, 1066, 835, 1, 8),
		new MstContest(30	, 4, 2, "c6"	, 1,	29	, 6	    , "1_1,2_1", 2, 2, 1354, 1066, 835, 2, 5),
		new MstContest(31	, 4, 2, "c7"	, 1,	30	, 6	    , "1_1,2_1", 2, 2, 1354, 1066, 835, 3, 6),
		new MstContest(32	, 4, 2, "c8"	, 1,	31	, 6 	, "1_1,2_1", 2, 2, 1354, 1066, 835, 4, 7),
		new MstContest(33	, 1, 1, "c1"	, 2	,	32	, 9 	, "1_1,2_1", 3, 3, 2329, 1756, 1374, 1, 0), // ここから難易度２、カテゴリ１
		new MstContest(34	, 1, 1, "c2"	, 2	,	33	, 9		, "1_1,2_1", 3, 3, 2329, 1756, 1374, 2, 0),
		new MstContest(35	, 1, 1, "c3"	, 2	,	34	, 9		, "1_1,2_1", 3, 3, 2329, 1756, 1374, 3, 0),
		new MstContest(36	, 1, 1, "c4"	, 2	,	35	, 9		, "1_1,2_1", 3, 3, 2329, 1756, 1374, 4, 0),
		new MstContest(37	, 2, 1, "c1"	, 2	,	36	, 9 	, "1_1,2_1", 3, 3, 2405, 1832, 1451, 1, 0),
		new MstContest(38	, 2, 1, "c2"	, 2	,	37	, 9	    , "1_1,2_1", 3, 3, 2405, 1832, 1451, 2, 0),
		new MstContest(39	, 2, 1, "c3"	, 2	,	38	, 9	    , "1_1,2_1", 3, 3, 2405, 1832, 1451, 3, 0),
		new MstContest(40	, 2, 1, "c4"	, 2	,	39	, 9 	, "1_1,2_1", 3, 3, 2405, 1832, 1451, 4, 0),
		new MstContest(41	, 3, 1, "c1"	, 2	,	40	, 10 	, "3_1,4_1", 3, 3, 2672, 2100, 1718, 1, 0),
		new MstContest(42	, 3, 1, "c2"	, 2	,	41	, 10	, "3_1,4_1", 3, 3, 2672, 2100, 1718, 2, 0),
		new MstContest(43	, 3, 1, "c3"	, 2	,	42	, 10	, "3_1,4_1", 3, 3, 2672, 2100, 1718, 3, 0),
		new MstContest(44	, 3, 1, "c4"	, 2	,	43	, 10 	, "3_1,4_1", 3, 3, 2672, 2100, 1718, 4, 0),
		new MstContest(45	, 4, 1, "c1"	, 2	,	44	, 10 	, "3_1,4_1", 3, 3, 2749, 2176, 1794, 1, 0),
		new MstContest(46	, 4, 1, "c2"	, 2	,	45	, 10	, "3_1,4_1", 3, 3, 2749, 2176, 1794, 2, 0),
		new MstContest(47	, 4, 1, "c3"	, 2	,	46	, 10	, "3_1,4_1", 3, 3, 2749, 2176, 1794, 3, 0),
		new MstContest(48	, 4, 1, "c4"	, 2	,	47	, 10 	, "3_1,4_1", 3, 3, 2749, 2176, 1794, 4, 0),
		new MstContest(49	, 1, 2, "c5"	, 2	,	48	, 12 	, "1_1,2_1,3_1,4_1", 3, 3,	2599, 2008	, 1733, 1, 5), // ここからカテゴリ２
		new MstContest(50	, 1, 2, "c6"	, 2	,	49	, 12	, "1_1,2_1,3_1,4_1", 3, 3,	2599, 2008	, 1733, 2, 6),
		new MstContest(51	, 1, 2, "c7"	, 2	,	50	, 12	, "1_1,2_1,3_1,4_1", 3, 3,	2599, 2008	, 1733, 3, 7),
		new MstContest(52	, 1, 2, "c8"	, 2	,	51	, 12 	, "1_1,2_1,3_1,4_1", 3, 3,	2599, 2008	, 1733, 4, 8),
		new MstContest(53	, 2, 2, "c5"	, 2	,	52	, 12 	, "1_1,2_1,3_1,4_1", 3, 3,	2678, 2087	, 1811, 1, 6),
		new MstContest(54	, 2, 2, "c6"	, 2	,	53	, 12	, "1_1,2_1,3_1,4_1", 3, 3,	2678, 2087	, 1811, 2, 7),
		new MstContest(55	, 2, 2, "c7"	, 2	,	54	, 12	, "1_1,2_1,3_1,4_1", 3, 3,	2678, 2087	, 1811, 3, 8),
		new MstContest(56	, 2, 2, "c8"	, 2	,	55	, 12 	, "1_1,2_1,3_1,4_1", 3, 3,	2678, 2087	, 1811, 4, 5),
		new MstContest(57	, 3, 2, "c5"	, 2	,	56	, 15 	, "1_1,2_1,3_1,4_1", 3, 3,	2953, 2363	, 1969, 1, 7),
		new MstContest(58	, 3, 2, "c6"	, 2	,	57	, 15	, "1_1,2_1,3_1,4_1", 3, 3,	2953, 2363	, 1969, 2, 8),
		new MstContest(59	, 3, 2, "c7"	, 2	,	58	, 15	, "1_1,2_1,3_1,4_1", 3, 3,	2953, 2363	, 1969, 3, 5),
		new MstContest(60	, 3, 2, "c8"	, 2	,	59	, 15 	, "1_1,2_1,3_1,4_1", 3, 3,	2953, 2363	, 1969, 4, 6),
		new MstContest(61	, 4, 2, "c5"	, 2	,	60	, 15 	, "1_1,2_1,3_1,4_1", 3, 3,	3032, 2441	, 2048, 1, 8),
		new MstContest(62	, 4, 2, "c6"	, 2	,	61	, 15	, "1_1,2_1,3_1,4_1", 3, 3,	3032, 2441	, 2048, 2, 5),
		new MstContest(63	, 4, 2, "c7"	, 2	,	62	, 15	, "1_1,2_1,3_1,4_1", 3, 3,	3032, 2441	, 2048, 3, 6),
		new MstContest(64	, 4, 2, "c8"	, 2	,	63	, 15 	, "1_1,2_1,3_1,4_1", 3, 3,	3032, 2441	, 2048, 4, 7)
    };

    /// <summary>
    /// Collects every contest whose level field equals the argument, in table order, into a new
    /// list. A level with no rows returns an empty list, never null.
    /// </summary>
    public static List<MstContest> GetMstContestFromLevel(int level) {
        List<MstContest> retList = new List<MstContest>();
        for(int i = 0, n = ContestList.Count; i < n; ++i) {
            if(ContestList[i].level == level) {
                retList.Add(ContestList[i]);
            }
        }
        return retList;
    }
    
    /// <summary>
    /// A linear search for the first contest with this id. Returns null when nothing matches, so
    /// callers must check before use.
    /// </summary>
    public static MstContest GetMstContest(int id)
    {
        for (int i = 0; i < ContestList.Count; ++i)
        {
            if (ContestList[i].id == id)
            {
                return ContestList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the contest with the largest id by comparing ids, not by position, so the result stays
    /// correct even if rows are reordered. With equal ids the earlier row wins, because the
    /// comparison is strictly greater. If ContestList were empty, the loop would not run and null
    /// would be returned.
    /// </summary>
    public static MstContest GetLastMstContest() {
        MstContest ret = null;
        for(int i = 0, n = ContestList.Count; i < n; ++i) {
            // The null test seeds ret with the first row. After that, a row replaces ret only when
            // its id is strictly larger.
            if(ret == null || ContestList[i].id > ret.id) {
                ret = ContestList[i];
            }
        }
        return ret;
    }

    //--------------
    //
    // ポイント倍率表
    //
    //--------------
    public static readonly List<ElementBonus> ElementBonusList = new List<ElementBonus> {
		new ElementBonus(1	, 90	, 00	,80		, 80	,80),
		new ElementBonus(2	, 60	, 70	,80		, 80	,80),
    };

    /// <summary>
    /// Returns the first entry of ElementBonusList whose category field matches, or null when none
    /// does. The 00 written in that list's first row is plain zero, because C# has no octal
    /// literals.
    /// </summary>
    public static ElementBonus GetElementBonus(int category)
    {
        for (int i = 0; i < ElementBonusList.Count; ++i)
        {
            if (ElementBonusList[i].category == category)
            {
                return ElementBonusList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// The rows come in blocks of sixteen that share identical values, and the values grow from
    /// block to block. GetContestStageCoin looks rows up by their id field and returns null for an
    /// id with no row, so adding stages means adding rows here.
    /// </summary>
    public static readonly List<MstStageCoin> ContestStageCoinList = new List<MstStageCoin> {
		new MstStageCoin(1	, 500, 15, 15, 20),
		new MstStageCoin(2	, 500, 15, 15, 20),
		new MstStageCoin(3	, 500, 15, 15, 20),
		new MstStageCoin(4	, 500, 15, 15, 20),
		new MstStageCoin(5	, 500, 15, 15, 20),
		new MstStageCoin(6	, 500, 15, 15, 20),
		new MstStageCoin(7	, 500, 15, 15, 20),
		new MstStageCoin(8	, 500, 15, 15, 20),
		new MstStageCoin(9	, 500, 15, 15, 20),
		new MstStageCoin(10	, 500, 15, 15, 20),
		new MstStageCoin(11	, 500, 15, 15, 20),
		new MstStageCoin(12	, 500, 15, 15, 20),
		new MstStageCoin(13	, 500, 15, 15, 20),
		new MstStageCoin(14	, 500, 15, 15, 20),
		new MstStageCoin(15	, 500, 15, 15, 20),
		new MstStageCoin(16	, 500, 15, 15, 20),
		new MstStageCoin(17	, 700, 21, 21, 28),
		new MstStageCoin(18	, 700, 21, 21, 28),
		new MstStageCoin(19	, 700, 21, 21, 28),
		new MstStageCoin(20	, 700, 21, 21, 28),
		new MstStageCoin(21	, 700, 21, 21, 28),
		new MstStageCoin(22	, 700, 21, 21, 28),
		new MstStageCoin(23	, 700, 21, 21, 28),
		new MstStageCoin(24	, 700, 21, 21, 28),
		new MstStageCoin(25	, 700, 21, 21, 28),
		new MstStageCoin(26	, 700, 21, 21, 28),
		new MstStageCoin(27	, 700, 21, 21, 28),
		new MstStageCoin(28	, 700, 21, 21, 28),
		new MstStageCoin(29	, 700, 21, 21, 28),
		new MstStageCoin(30	, 700, 21, 21, 28),
		new MstStageCoin(31	, 700, 21, 21, 28),
		new MstStageCoin(32	, 700, 21, 21, 28),
		new MstStageCoin(33	, 1000, 30, 30, 40),
		new MstStageCoin(34	, 1000, 30, 30, 40),
		new MstStageCoin(35	, 1000, 30, 30, 40),
		new MstStageCoin(36	, 1000, 30, 30, 40),
		new MstStageCoin(37	, 1000, 30, 30, 40),
		new MstStageCoin(38	, 1000, 30, 30, 40),
		new MstStageCoin(39	, 1000, 30, 30, 40),
		new MstStageCoin(40	, 1000, 30, 30, 40),
		new MstStageCoin(41	, 1000, 30, 30, 40),
		new MstStageCoin(42	, 1000, 30, 30, 40),
		new MstStageCoin(43	, 1000, 30, 30, 40),
		new MstStageCoin(44	, 1000, 30, 30, 40),
		new MstStageCoin(45	, 1000, 30, 30, 40),
		new MstStageCoin(46	, 1000, 30, 30, 40),
		new MstStageCoin(47	, 1000, 30, 30, 40),
		new MstStageCoin(48	, 1000, 30, 30, 40),
		new MstStageCoin(49	, 1100, 36, 36, 48),
		new MstStageCoin(50	, 1100, 36, 36, 48),
		new MstStageCoin(51	, 1100, 36, 36, 48),
		new MstStageCoin(52	, 1100, 36, 36, 48),
		new MstStageCoin(53	, 1100, 36, 36, 48),
		new MstStageCoin(54	, 1100, 36, 36, 48),
		new MstStageCoin(55	, 1100, 36, 36, 48),
		new MstStageCoin(56	, 1100, 36, 36, 48),
		new MstStageCoin(57	, 1100, 36, 36, 48),
		new MstStageCoin(58	, 1100, 36, 36, 48),
		new MstStageCoin(59	, 1100, 36, 36, 48),
		new MstStageCoin(60	, 1100, 36, 36, 48),
		new MstStageCoin(61	, 1100, 36, 36, 48),
		new MstStageCoin(62	, 1100, 36, 36, 48),
		new MstStageCoin(63	, 1100, 36, 36, 48),
		new MstStageCoin(64	, 1100, 36, 36, 48),
		new MstStageCoin(65	, 1200, 48, 48, 64),
		new MstStageCoin(66	, 1200, 48, 48, 64),
		new MstStageCoin(67	, 1200, 48, 48, 64),
		new MstStageCoin(68	, 1200, 48, 48, 64),
		new MstStageCoin(69	, 1200, 48, 48, 64),
		new MstStageCoin(70	, 1200, 48, 48, 64),
		new MstStageCoin(71	, 1200, 48, 48, 64),
		new MstStageCoin(72	, 1200, 48, 48, 64),
		new MstStageCoin(73	, 1200, 48, 48, 64),
		new MstStageCoin(74	, 1200, 48, 48, 64),
		new MstStageCoin(75	, 1200, 48, 48, 64),
		new MstStageCoin(76	, 1200, 48, 48, 64),
		new MstStageCoin(77	, 1200, 48, 48, 64),
		new MstStageCoin(78	, 1200, 48, 48, 64),
		new MstStageCoin(79	, 1200, 48, 48, 64),
		new MstStageCoin(80	, 1200, 48, 48, 64),
		new MstStageCoin(81	, 1300, 54, 54, 72),
		new MstStageCoin(82	, 1300, 54, 54, 72),
		new MstStageCoin(83	, 1300, 54, 54, 72),
		new MstStageCoin(84	, 1300, 54, 54, 72),
		new MstStageCoin(85	, 1300, 54, 54, 72),
		new MstStageCoin(86	, 1300, 54, 54, 72),
		new MstStageCoin(87	, 1300, 54, 54, 72),
		new MstStageCoin(88	, 1300, 54, 54, 72),
		new MstStageCoin(89	, 1300, 54, 54, 72),
		new MstStageCoin(90	, 1300, 54, 54, 72),
		new MstStageCoin(91	, 1300, 54, 54, 72),
		new MstStageCoin(92	, 1300, 54, 54, 72),
		new MstStageCoin(93	, 1300, 54, 54, 72),
		new MstStageCoin(94	, 1300, 54, 54, 72),
		new MstStageCoin(95	, 1300, 54, 54, 72),
		new MstStageCoin(96	, 1300, 54, 54, 72),
		new MstStageCoin(97	, 1400, 69, 69, 92),
		new MstStageCoin(98	, 1400, 69, 69, 92),
		new MstStageCoin(99	, 1400, 69, 69, 92),
		new MstStageCoin(100	, 1400, 69, 69, 92),
		new MstStageCoin(101	, 1400, 69, 69, 92),
		new MstStageCoin(102	, 1400, 69, 69, 92),
		new MstStageCoin(103	, 1400, 69, 69, 92),
		new MstStageCoin(104	, 1400, 69, 69, 92),
		new MstStageCoin(105	, 1400, 69, 69, 92),
		new MstStageCoin(106	, 1400, 69, 69, 92),
		new MstStageCoin(107	, 1400, 69, 69, 92),
		new MstStageCoin(108	, 1400, 69, 69, 92),
		new MstStageCoin(109	, 1400, 69, 69, 92),
		new MstStageCoin(110	, 1400, 69, 69, 92),
		new MstStageCoin(111	, 1400, 69, 69, 92),
		new MstStageCoin(112	, 1400, 69, 69, 92),
		new MstStageCoin(113	, 1400, 75, 75, 100),
		new MstStageCoin(114	, 1500, 75, 75, 100),
		new MstStageCoin(115	, 1500, 75, 75, 100),
		new MstStageCoin(116	, 1500, 75, 75, 100),
		new MstStageCoin(117	, 1500, 75, 75, 100),
		new MstStageCoin(118	, 1500, 75, 75, 100),
		new MstStageCoin(119	, 1500, 75, 75, 100),
		new MstStageCoin(120	, 1500, 75, 75, 100),
		new MstStageCoin(121	, 1500, 75, 75, 100),
		new MstStageCoin(122	, 1500, 75, 75, 100),
		new MstStageCoin(123	, 1500, 75, 75, 100),
		new MstStageCoin(124	, 1500, 75, 75, 100),
		new MstStageCoin(125	, 1500, 75, 75, 100),
		new MstStageCoin(126	, 1500, 75, 75, 100),
		new MstStageCoin(127	, 1500, 75, 75, 100),
		new MstStageCoin(128	, 1500, 75, 75, 100),
    };

    /// <summary>
    /// GetPuzzleStageCoin returns the last element of this list for any id it cannot find. Whatever
    /// row is appended at the end therefore becomes the fallback for every unmatched id, not just
    /// for its own.
    /// </summary>
    public static readonly List<MstStageCoin> PuzzleStageCoinList = new List<MstStageCoin> {
		new MstStageCoin(1	, 400, 6, 6, 8),
		new MstStageCoin(2	, 400, 6, 6, 8),
		new MstStageCoin(3	, 400, 6, 6, 8),
		new MstStageCoin(4	, 400, 6, 6, 8),
		new MstStageCoin(5	, 400, 6, 6, 8),
		new MstStageCoin(6	, 400, 6, 6, 8),
		new MstStageCoin(7	, 400, 6, 6, 8),
		new MstStageCoin(8	, 400, 6, 6, 8),
		new MstStageCoin(9	, 400, 6, 6, 8),
		new MstStageCoin(10	, 600, 12, 12, 16),
		new MstStageCoin(11	, 600, 12, 12, 16),
		new MstStageCoin(12	, 600, 12, 12, 16),
		new MstStageCoin(13	, 600, 12, 12, 16),
		new MstStageCoin(14	, 600, 12, 12, 16),
		new MstStageCoin(15	, 600, 12, 12, 16),
		new MstStageCoin(16	, 600, 12, 12, 16),
		new MstStageCoin(17	, 600, 12, 12, 16),
		new MstStageCoin(18	, 600, 12, 12, 16),
		new MstStageCoin(19	, 600, 12, 12, 16),
		new MstStageCoin(20	, 800, 18, 18, 24),
		new MstStageCoin(21	, 800, 18, 18, 24),
		new MstStageCoin(22	, 800, 18, 18, 24),
		new MstStageCoin(23	, 800, 18, 18, 24),
		new MstStageCoin(24	, 800, 18, 18, 24),
		new MstStageCoin(25	, 800, 18, 18, 24),
		new MstStageCoin(26	, 800, 18, 18, 24),
		new MstStageCoin(27	, 800, 18, 18, 24),
		new MstStageCoin(28	, 800, 18, 18, 24),
		new MstStageCoin(29	, 800, 18, 18, 24),
		new MstStageCoin(30	, 1000, 24, 24, 32),
		new MstStageCoin(31	, 1000, 24, 24, 32),
		new MstStageCoin(32	, 1000, 24, 24, 32),
		new MstStageCoin(33	, 1000, 24, 24, 32),
		new MstStageCoin(34	, 1000, 24, 24, 32),
		new MstStageCoin(35	, 1000, 24, 24, 32),
		new MstStageCoin(36	, 1000, 24, 24, 32),
		new MstStageCoin(37	, 1000, 24, 24, 32),
		new MstStageCoin(38	, 1000, 24, 24, 32),
		new MstStageCoin(39	, 1000, 24, 24, 32),
		new MstStageCoin(40	, 1000, 30, 30, 40),
		new MstStageCoin(41	, 1000, 30, 30, 40),
		new MstStageCoin(42	, 1000, 30, 30, 40),
		new MstStageCoin(43	, 1000, 30, 30, 40),
		new MstStageCoin(44	, 1000, 30, 30, 40),
		new MstStageCoin(45	, 1000, 30, 30, 40),
		new MstStageCoin(46	, 1000, 30, 30, 40),
		new MstStageCoin(47	, 1000, 30, 30, 40),
		new MstStageCoin(48	, 1000, 30, 30, 40),
		new MstStageCoin(49	, 1000, 30, 30, 40),
		new MstStageCoin(50	, 1000, 39, 39, 52),
		new MstStageCoin(51	, 1050, 39, 39, 52),
		new MstStageCoin(52	, 1050, 39, 39, 52),
		new MstStageCoin(53	, 1050, 39, 39, 52),
		new MstStageCoin(54	, 1050, 39, 39, 52),
		new MstStageCoin(55	, 1050, 39, 39, 52),
		new MstStageCoin(56	, 1050, 39, 39, 52),
		new MstStageCoin(57	, 1050, 39, 39, 52),
		new MstStageCoin(58	, 1050, 39, 39, 52),
		new MstStageCoin(59	, 1050, 39, 39, 52),
		new MstStageCoin(60	, 1050, 39, 39, 52),
		new MstStageCoin(61	, 1050, 39, 39, 52),
		new MstStageCoin(62	, 1050, 39, 39, 52),
		new MstStageCoin(63	, 1050, 39, 39, 52),
		new MstStageCoin(64	, 1050, 39, 39, 52),
		new MstStageCoin(65	, 1050, 39, 39, 52),
		new MstStageCoin(66	, 1050, 39, 39, 52),
		new MstStageCoin(67	, 1050, 39, 39, 52),
		new MstStageCoin(68	, 1050, 39, 39, 52),
		new MstStageCoin(69	, 1050, 39, 39, 52),
		new MstStageCoin(70	, 1050, 39, 39, 52),
		new MstStageCoin(71	, 1050, 39, 39, 52),
		new MstStageCoin(72	, 1050, 39, 39, 52),
		new MstStageCoin(73	, 1050, 39, 39, 52),
		new MstStageCoin(74	, 1050, 39, 39, 52),
		new MstStageCoin(75	, 1050, 39, 39, 52),
		new MstStageCoin(76	, 1050, 39, 39, 52),
		new MstStageCoin(77	, 1050, 39, 39, 52),
		new MstStageCoin(78	, 1050, 39, 39, 52),
		new MstStageCoin(79	, 1050, 39, 39, 52),
		new MstStageCoin(80	, 1050, 39, 39, 52),
		new MstStageCoin(81	, 1050, 39, 39, 52),
		new MstStageCoin(82	, 1050, 39, 39, 52),
		new MstStageCoin(83	, 1050, 39, 39, 52),
		new MstStageCoin(84	, 1050, 39, 39, 52),
		new MstStageCoin(85	, 1050, 39, 39, 52),
		new MstStageCoin(86	, 1050, 39, 39, 52),
		new MstStageCoin(87	, 1050, 39, 39, 52),
		new MstStageCoin(88	, 1050, 39, 39, 52),
		new MstStageCoin(89	, 1050, 39, 39, 52),
		new MstStageCoin(90	, 1050, 39, 39, 52),
		new MstStageCoin(91	, 1050, 39, 39, 52),
		new MstStageCoin(92	, 1050, 39, 39, 52),
		new MstStageCoin(93	, 1050, 39, 39, 52),
		new MstStageCoin(94	, 1050, 39, 39, 52),
		new MstStageCoin(95	, 1050, 39, 39, 52),
		new MstStageCoin(96	, 1050, 39, 39, 52),
		new MstStageCoin(97	, 1050, 39, 39, 52),
		new MstStageCoin(98	, 1050, 39, 39, 52),
		new MstStageCoin(99	, 1050, 39, 39, 52),
		new MstStageCoin(100	, 1100, 48, 48, 64),
		new MstStageCoin(101	, 1100, 48, 48, 64),
		new MstStageCoin(102	, 1100, 48, 48, 64),
		new MstStageCoin(103	, 1100, 48, 48, 64),
		new MstStageCoin(104	, 1100, 48, 48, 64),
		new MstStageCoin(105	, 1100, 48, 48, 64),
		new MstStageCoin(106	, 1100, 48, 48, 64),
		new MstStageCoin(107	, 1100, 48, 48, 64),
		new MstStageCoin(108	, 1100, 48, 48, 64),
		new MstStageCoin(109	, 1100, 48, 48, 64),
		new MstStageCoin(110	, 1100, 48, 48, 64),
		new MstStageCoin(111	, 1100, 48, 48, 64),
		new MstStageCoin(112	, 1100, 48, 48, 64),
		new MstStageCoin(113	, 1100, 48, 48, 64),
		new MstStageCoin(114	, 1100, 48, 48, 64),
		new MstStageCoin(115	, 1100, 48, 48, 64),
		new MstStageCoin(116	, 1100, 48, 48, 64),
		new MstStageCoin(117	, 1100, 48, 48, 64),
		new MstStageCoin(118	, 1100, 48, 48, 64),
		new MstStageCoin(119	, 1100, 48, 48, 64),
		new MstStageCoin(120	, 1100, 48, 48, 64),
		new MstStageCoin(121	, 1100, 48, 48, 64),
		new MstStageCoin(122	, 1100, 48, 48, 64),
		new MstStageCoin(123	, 1100, 48, 48, 64),
		new MstStageCoin(124	, 1100, 48, 48, 64),
		new MstStageCoin(125	, 1100, 48, 48, 64),
		new MstStageCoin(126	, 1100, 48, 48, 64),
		new MstStageCoin(127	, 1100, 48, 48, 64),
		new MstStageCoin(128	, 1100, 48, 48, 64),
		new MstStageCoin(129	, 1100, 48, 48, 64),
		new MstStageCoin(130	, 1100, 48, 48, 64),
		new MstStageCoin(131	, 1100, 48, 48, 64),
		new MstStageCoin(132	, 1100, 48, 48, 64),
		new MstStageCoin(133	, 1100, 48, 48, 64),
		new MstStageCoin(134	, 1100, 48, 48, 64),
		new MstStageCoin(135	, 1100, 48, 48, 64),
		new MstStageCoin(136	, 1100, 48, 48, 64),
		new MstStageCoin(137	, 1100, 48, 48, 64),
		new MstStageCoin(138	, 1100, 48, 48, 64),
		new MstStageCoin(139	, 1100, 48, 48, 64),
		new MstStageCoin(140	, 1100, 48, 48, 64),
		new MstStageCoin(141	, 1100, 48, 48, 64),
		new MstStageCoin(142	, 1100, 48, 48, 64),
		new MstStageCoin(143	, 1100, 48, 48, 64),
		new MstStageCoin(144	, 1100, 48, 48, 64),
		new MstStageCoin(145	, 1100, 48, 48, 64),
		new MstStageCoin(146	, 1100, 48, 48, 64),
		new MstStageCoin(147	, 1100, 48, 48, 64),
		new MstStageCoin(148	, 1100, 48, 48, 64),
		new MstStageCoin(149	, 1100, 48, 48, 64),
		new MstStageCoin(150	, 1100, 57, 57, 76),
		new MstStageCoin(151	, 1150, 57, 57, 76),
		new MstStageCoin(152	, 1150, 57, 57, 76),
		new MstStageCoin(153	, 1150, 57, 57, 76),
		new MstStageCoin(154	, 1150, 57, 57, 76),
		new MstStageCoin(155	, 1150, 57, 57, 76),
		new MstStageCoin(156	, 1150, 57, 57, 76),
		new MstStageCoin(157	, 1150, 57, 57, 76),
		new MstStageCoin(158	, 1150, 57, 57, 76),
		new MstStageCoin(159	, 1150, 57, 57, 76),
		new MstStageCoin(160	, 1150, 57, 57, 76),
		new MstStageCoin(161	, 1150, 57, 57, 76),
		new MstStageCoin(162	, 1150, 57, 57, 76),
		new MstStageCoin(163	, 1150, 57, 57, 76),
		new MstStageCoin(164	, 1150, 57, 57, 76),
		new MstStageCoin(165	, 1150, 57, 57, 76),
		new MstStageCoin(166	, 1150, 57, 57, 76),
		new MstStageCoin(167	, 1150, 57, 57, 76),
		new MstStageCoin(168	, 1150, 57, 57, 76),
		new MstStageCoin(169	, 1150, 57, 57, 76),
		new MstStageCoin(170	, 1150, 57, 57, 76),
		new MstStageCoin(171	, 1150, 57, 57, 76),
		new MstStageCoin(172	, 1150, 57, 57, 76),
		new MstStageCoin(173	, 1150, 57, 57, 76),
		new MstStageCoin(174	, 1150, 57, 57, 76),
		new MstStageCoin(175	, 1150, 57, 57, 76),
		new MstStageCoin(176	, 1150, 57, 57, 76),
		new MstStageCoin(177	, 1150, 57, 57, 76),
		new MstStageCoin(178	, 1150, 57, 57, 76),
		new MstStageCoin(179	, 1150, 57, 57, 76),
		new MstStageCoin(180	, 1150, 57, 57, 76),
		new MstStageCoin(181	, 1150, 57, 57, 76),
		new MstStageCoin(182	, 1150, 57, 57, 76),
		new MstStageCoin(183	, 1150, 57, 57, 76),
		new MstStageCoin(184	, 1150, 57, 57, 76),
		new MstStageCoin(185	, 1150, 57, 57, 76),
		new MstStageCoin(186	, 1150, 57, 57, 76),
		new MstStageCoin(187	, 1150, 57, 57, 76),
		new MstStageCoin(188	, 1150, 57, 57, 76),
		new MstStageCoin(189	, 1150, 57, 57, 76),
		new MstStageCoin(190	, 1150, 57, 57, 76),
		new MstStageCoin(191	, 1150, 57, 57, 76),
		new MstStageCoin(192	, 1150, 57, 57, 76),
		new MstStageCoin(193	, 1150, 57, 57, 76),
		new MstStageCoin(194	, 1150, 57, 57, 76),
		new MstStageCoin(195	, 1150, 57, 57, 76),
		new MstStageCoin(196	, 1150, 57, 57, 76),
		new MstStageCoin(197	, 1150, 57, 57, 76),
		new MstStageCoin(198	, 1150, 57, 57, 76),
		new MstStageCoin(199	, 1150, 57, 57, 76),
		new MstStageCoin(200	, 1200, 75, 75, 100),
		new MstStageCoin(201	, 1200, 75, 75, 100),
		new MstStageCoin(202	, 1200, 75, 75, 100),
		new MstStageCoin(203	, 1200, 75, 75, 100),
		new MstStageCoin(204	, 1200, 75, 75, 100),
		new MstStageCoin(205	, 1200, 75, 75, 100),
		new MstStageCoin(206	, 1200, 75, 75, 100),
		new MstStageCoin(207	, 1200, 75, 75, 100),
		new MstStageCoin(208	, 1200, 75, 75, 100),
		new MstStageCoin(209	, 1200, 75, 75, 100),
		new MstStageCoin(210	, 1200, 75, 75, 100),
		new MstStageCoin(211	, 1200, 75, 75, 100),
		new MstStageCoin(212	, 1200, 75, 75, 100),
		new MstStageCoin(213	, 1200, 75, 75, 100),
		new MstStageCoin(214	, 1200, 75, 75, 100),
		new MstStageCoin(215	, 1200, 75, 75, 100),
		new MstStageCoin(216	, 1200, 75, 75, 100),
		new MstStageCoin(217	, 1200, 75, 75, 100),
		new MstStageCoin(218	, 1200, 75, 75, 100),
		new MstStageCoin(219	, 1200, 75, 75, 100),
		new MstStageCoin(220	, 1200, 75, 75, 100),
		new MstStageCoin(221	, 1200, 75, 75, 100),
		new MstStageCoin(222	, 1200, 75, 75, 100),
		new MstStageCoin(223	, 1200, 75, 75, 100),
		new MstStageCoin(224	, 1200, 75, 75, 100),
		new MstStageCoin(225	, 1200, 75, 75, 100),
		new MstStageCoin(226	, 1200, 75, 75, 100),
		new MstStageCoin(227	, 1200, 75, 75, 100),
		new MstStageCoin(228	, 1200, 75, 75, 100),
		new MstStageCoin(229	, 1200, 75, 75, 100),
		new MstStageCoin(230	, 1200, 75, 75, 100),
		new MstStageCoin(231	, 1200, 75, 75, 100),
		new MstStageCoin(232	, 1200, 75, 75, 100),
		new MstStageCoin(233	, 1200, 75, 75, 100),
		new MstStageCoin(234	, 1200, 75, 75, 100),
		new MstStageCoin(235	, 1200, 75, 75, 100),
		new MstStageCoin(236	, 1200, 75, 75, 100),
		new MstStageCoin(237	, 1200, 75, 75, 100),
		new MstStageCoin(238	, 1200, 75, 75, 100),
		new MstStageCoin(239	, 1200, 75, 75, 100),
		new MstStageCoin(240	, 1200, 75, 75, 100),
		new MstStageCoin(241	, 1200, 75, 75, 100),
		new MstStageCoin(242	, 1200, 75, 75, 100),
		new MstStageCoin(243	, 1200, 75, 75, 100),
		new MstStageCoin(244	, 1200, 75, 75, 100),
		new MstStageCoin(245	, 1200, 75, 75, 100),
		new MstStageCoin(246	, 1200, 75, 75, 100),
		new MstStageCoin(247	, 1200, 75, 75, 100),
		new MstStageCoin(248	, 1200, 75, 75, 100),
		new MstStageCoin(249	, 1200, 75, 75, 100),
		new MstStageCoin(250	, 1250, 90, 90, 120),
		new MstStageCoin(251	, 1250, 90, 90, 120),
		new MstStageCoin(252	, 1250, 90, 90, 120),
		new MstStageCoin(253	, 1250, 90, 90, 120),
		new MstStageCoin(254	, 1250, 90, 90, 120),
		new MstStageCoin(255	, 1250, 90, 90, 120),
		new MstStageCoin(256	, 1250, 90, 90, 120),
		new MstStageCoin(257	, 1250, 90, 90, 120),
		new MstStageCoin(258	, 1250, 90, 90, 120),
		new MstStageCoin(259	, 1250, 90, 90, 120),
		new MstStageCoin(260	, 1250, 90, 90, 120),
		new MstStageCoin(261	, 1250, 90, 90, 120),
		new MstStageCoin(262	, 1250, 90, 90, 120),
		new MstStageCoin(263	, 1250, 90, 90, 120),
		new MstStageCoin(264	, 1250, 90, 90, 120),
		new MstStageCoin(265	, 1250, 90, 90, 120),
		new MstStageCoin(266	, 1250, 90, 90, 120),
		new MstStageCoin(267	, 1250, 90, 90, 120),
		new MstStageCoin(268	, 1250, 90, 90, 120),
		new MstStageCoin(269	, 1250, 90, 90, 120),
		new MstStageCoin(270	, 1250, 90, 90, 120),
		new MstStageCoin(271	, 1250, 90, 90, 120),
		new MstStageCoin(272	, 1250, 90, 90, 120),
		new MstStageCoin(273	, 1250, 90, 90, 120),
		new MstStageCoin(274	, 1250, 90, 90, 120),
		new MstStageCoin(275	, 1250, 90, 90, 120),
		new MstStageCoin(276	, 1250, 90, 90, 120),
		new MstStageCoin(277	, 1250, 90, 90, 120),
		new MstStageCoin(278	, 1250, 90, 90, 120),
		new MstStageCoin(279	, 1250, 90, 90, 120),
		new MstStageCoin(280	, 1250, 90, 90, 120),
		new MstStageCoin(281	, 1250, 90, 90, 120),
		new MstStageCoin(282	, 1250, 90, 90, 120),
		new MstStageCoin(283	, 1250, 90, 90, 120),
		new MstStageCoin(284	, 1250, 90, 90, 120),
		new MstStageCoin(285	, 1250, 90, 90, 120),
		new MstStageCoin(286	, 1250, 90, 90, 120),
		new MstStageCoin(287	, 1250, 90, 90, 120),
		new MstStageCoin(288	, 1250, 90, 90, 120),
		new MstStageCoin(289	, 1250, 90, 90, 120),
		new MstStageCoin(290	, 1250, 90, 90, 120),
		new MstStageCoin(291	, 1250, 90, 90, 120),
		new MstStageCoin(292	, 1250, 90, 90, 120),
		new MstStageCoin(293	, 1250, 90, 90, 120),
		new MstStageCoin(294	, 1250, 90, 90, 120),
		new MstStageCoin(295	, 1250, 90, 90, 120),
		new MstStageCoin(296	, 1250, 90, 90, 120),
		new MstStageCoin(297	, 1250, 90, 90, 120),
		new MstStageCoin(298	, 1250, 90, 90, 120),
		new MstStageCoin(299	, 1250, 90, 90, 120),
		new MstStageCoin(300	, 1250, 90, 90, 120),
		};

    /// <summary>
    /// A linear search by id that returns null when nothing matches. This differs from
    /// GetPuzzleStageCoin, which falls back to the last row, so callers of the two methods need
    /// different handling.
    /// </summary>
    public static MstStageCoin GetContestStageCoin(int id) {
        for(int i = 0, n = ContestStageCoinList.Count; i < n; ++i) {
            if(ContestStageCoinList[i].id == id) {
                return ContestStageCoinList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A linear search by id. Unlike the contest lookup, it never returns null for a missing id
    /// while the list is non-empty.
    /// </summary>
    public static MstStageCoin GetPuzzleStageCoin(int id) {
        for(int i = 0, n = PuzzleStageCoinList.Count; i < n; ++i) {
            if(PuzzleStageCoinList[i].id == id) {
                return PuzzleStageCoinList[i];
            }
        }

        // Any unmatched id, whether zero, negative or beyond the table, receives the last row's
        // values. If the list were ever empty, the index would be -1 and the list indexer would
        // throw ArgumentOutOfRangeException.
        return PuzzleStageCoinList[PuzzleStageCoinList.Count - 1];
    }

	/// <summary>
	/// GetPuzzleStageDropFromStageId matches stageId exactly. A stage id that no row carries
	/// returns null rather than a nearby row, so callers must handle null for every stage without
	/// its own entry.
	/// </summary>
	public static readonly List<MstStageDrop> PuzzleStageDropList = new List<MstStageDrop> {
		new MstStageDrop(1	, 	1,	1,	 3, 0,	1,	 4, 	0),
		new MstStageDrop(2	,	5,	1,	 3, 10,	1,	 8, 	0),
		new MstStageDrop(3	,	10,	2,	3, 7,	3,	 79, 	22),
		new MstStageDrop(4	,	15,	1,	3, 20,	1,	 2, 	0),
		new MstStageDrop(5	,	20,	2,	3, 7,	1,	 25, 	21),
		new MstStageDrop(6	,	25,	2,	2, 20,	3,	 167, 	35),
		new MstStageDrop(7	,	30,	1,	2, 0,	1,	 3,		    0),
		new MstStageDrop(8	,	35,	1,	2, 30,	1,	 13, 	0),
		new MstStageDrop(9	,	40,	2,	2, 30,	3,	 190, 	30),
		new MstStageDrop(10	,   45,	2,	1, 10,	1,	 23, 	35),
		new MstStageDrop(11	,   50,	1,	1, 0,	1,	 11, 	0),
		new MstStageDrop(12	,   55,	2,	1, 15,	3,	 133, 	26),
		new MstStageDrop(13	,   60,	2,	1, 10,	1,	 24, 	30),
		new MstStageDrop(14	,   70,	1,	1, 0,	1,	 17, 	0),
		new MstStageDrop(15	,   75,	2,	1, 20,	3,	 191, 	38),
		new MstStageDrop(16	,   80,	2,	1, 15,	1,	 26, 	35),
		new MstStageDrop(17	,   90,	1,	1, 0,	1,	 7, 	0),
		new MstStageDrop(18	,   95,	2,	1, 15,	3,	 212, 	35),
		new MstStageDrop(19	,   100,	2,	1, 30,	1,	 27, 	30),
		new MstStageDrop(20	,   105,	2,	1, 10,	3,	 192, 	50),
		new MstStageDrop(21	,   110,	1,	1, 0,	1,	 5, 	0),
		new MstStageDrop(22	,   120,	1,	1, 0,	1,	 16, 	0),
		new MstStageDrop(23	,   125,	2,	1, 20,	3,	 148, 	38),
		new MstStageDrop(24	,   130,	2,	1, 30,	1,	 32, 	23),
		new MstStageDrop(25	,   138,	2,	1, 20,	3,	 100, 	38),
		new MstStageDrop(26	,   145,	1,	1, 0,	1,	 19, 	0),
		new MstStageDrop(27	,   152,	2,	1, 20,	3,	 5, 	38),
		new MstStageDrop(28	,   160,	2,	1, 30,	1,	 28, 	45),
		new MstStageDrop(29	,   170,	2,	1, 50,	3,	 196, 	30),
		new MstStageDrop(30	,   180,	1,	1, 0,	1,	 14, 	0),
		new MstStageDrop(31	,   190,	2,	1,	15,	3,	 87,    53),
		new MstStageDrop(32	,   200,	2,	1, 30,	1,	 29, 	45),
		new MstStageDrop(33	,   210,	2,	1,	30,	3,	 197,  	45),
		new MstStageDrop(34	,   220,	1,	1,	0,	1,	 6, 	0),
		new MstStageDrop(35	,   228,	2,	1,	30,	3,	 131,  	45),
		new MstStageDrop(36	,   235,	1,	1,	0,	1,	 9, 	0),
		new MstStageDrop(37	,   250,	2,	1,	30,	1,	 31,  	45),
		new MstStageDrop(38	,   258,	2,	1,	50,	3,	 233,  	30),
		new MstStageDrop(39	,   265,	1,	1,	0,	1,	 10,   	0),
		new MstStageDrop(40	,   272,	2,	1,	30,	3,	 198,  	45),
		new MstStageDrop(41	,   280,	1,	1,	0,	1,	 15,   	0),
		new MstStageDrop(42	,   290,	1,	1,	0,	1,	 21,   	0),
		new MstStageDrop(43	,   295,		2,	1,	30,	3,	 180,  	45),
		new MstStageDrop(44	,   300,	2,	1, 50,	1,	 30, 	60),
	};

    /// <summary>
    /// A linear search on stageId that returns the first matching drop row, or null. Missing rows
    /// are not filled in from neighbouring stages.
    /// </summary>
    public static MstStageDrop GetPuzzleStageDropFromStageId(int stageId) {
        for(int i = 0, n = PuzzleStageDropList.Count; i < n; ++i) {
            if(PuzzleStageDropList[i].stageId == stageId) {
                return PuzzleStageDropList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// GetMstLevelFromExp and GetLastMstLevel choose rows by comparing the level and exp fields
    /// rather than list positions, so row order does not affect their results. GetMstLevel uses an
    /// exact level match. Adding a level needs only a new row here for all three methods to see it.
    /// </summary>
    public static readonly List<MstLevel> LevelList = new List<MstLevel> {
        new MstLevel(1  , 0, 40 ),
        new MstLevel(2  , 8, 44 ),
        new MstLevel(3  , 32, 48 ),
        new MstLevel(4  , 67, 52 ),
        new MstLevel(5  , 107, 56 ),
        new MstLevel(6  , 149, 62 ),
        new MstLevel(7  , 192, 67 ),
        new MstLevel(8  , 237, 73 ),
        new MstLevel(9  , 284, 80 ),
        new MstLevel(10 , 332, 87 ),
        new MstLevel(11 , 383, 95 ),
        new MstLevel(12 , 436, 103),
        new MstLevel(13 , 490, 113),
        new MstLevel(14 , 547, 123),
        new MstLevel(15 , 606, 134),
        new MstLevel(16 , 667, 146),
        new MstLevel(17 , 730, 159),
        new MstLevel(18 , 795, 173),
        new MstLevel(19 , 862, 189),
        new MstLevel(20 , 930, 206),
        new MstLevel(21 , 1001, 224),
        new MstLevel(22 , 1074, 244),
        new MstLevel(23 , 1149, 266),
        new MstLevel(24 , 1226, 290),
        new MstLevel(25 , 1306, 316),
        new MstLevel(26 , 1388, 345),
        new MstLevel(27 , 1472, 376),
        new MstLevel(28 , 1559, 410),
        new MstLevel(29 , 1648, 447),
        new MstLevel(30 , 1741, 487)
    };

    /// <summary>
    /// Prices a coupling skip from the time left in seconds: 5 diamonds for each started hour. For
    /// example, 7200 seconds gives 7200 / 3600 + 1 = 3 hours, costing 15, and 0 seconds still costs
    /// 5.
    /// </summary>
    public static int GetCouplingSkipDiamondNum(int time) {
        // Integer division truncates toward zero and the + 1 counts the hour in progress. An exact
        // multiple also gains that extra hour, so 3600 seconds counts as 2 hours and costs 10.
        // Negative input truncates too: -3599 gives 1 hour, -3600 gives 0 hours and -7200 gives a
        // price of -5.
        int hours = time / MstData.Hour + 1;
        return MstData.CouplingSkipDiamond * hours;
    }

    /// <summary>
    /// Uses the same started-hour count as GetCouplingSkipDiamondNum but multiplies by
    /// RouletteShorter. For example, 28800 seconds gives 9 hours, so the price is 45, and 100
    /// seconds gives 1 hour, so the price is 5.
    /// </summary>
    public static int GetRouletteSkipDiamondNum(int time) {
        int hours = time / MstData.Hour + 1;
        return MstData.RouletteShorter * hours;
    }
    
    /// <summary>
    /// レベルIDから情報を取得
    /// </summary>
    public static MstLevel GetMstLevel(int level)
	{
		// An exact match on the level field that returns the first such row, or null when the
		// level has no row, for example 0 or anything above the last defined level.
		for(int i = 0; i < LevelList.Count; ++i)
		{
			if(LevelList[i].level == level)
			{
				return LevelList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 経験値から到達している最大レベルを取得
	/// </summary>
	/// <param name="exp">経験値</param>
	public static MstLevel GetMstLevelFromExp(int exp)
	{
		// Begins with no match. If every row's exp threshold exceeds the given exp, max stays null
		// and the method returns null.
		MstLevel max = null;
		for (int i = 0; i < LevelList.Count; ++i)
		{
			// Keeps only rows whose threshold has been reached, and the inner test picks the
			// highest level among them. For example, with thresholds 0, 8, 32, 67 and 107 for
			// levels 1 to 5, exp 100 passes levels 1 to 4 and returns level 4.
			if (LevelList[i].exp <= exp)
			{
				// A strictly greater comparison means that when two rows share a level, the
				// earlier row is returned. Comparing levels rather than positions keeps the result
				// independent of how the rows are ordered.
				if (max == null || LevelList[i].level > max.level)
				{
					max = LevelList[i];
				}
			}
		}

		return max;
	}

    /// <summary>
    /// ねこ一覧取得
    /// </summary>
    /// <param name="element">属性</param>
    /// <returns>該当ねこ(複数)</returns>
    public static List<MstCat> GetMstCatFromElement(int element)
    {
        // Returns every cat whose element1 or element2 equals the argument, in table order. A cat
        // with element1 1 and element2 5 is therefore returned for element 1 and for element 5,
        // and only once even if both fields held the same value. An unmatched element gives an
        // empty list.
        List<MstCat> list = new List<MstCat>();

        for (int i = 0; i < CatList.Count; ++i)
        {
            if (CatList[i].element1 == element || CatList[i].element2 == element)
            {
                list.Add(CatList[i]);
            }
        }

        return list;
    }
    
    /// <summary>
    /// ねこ情報取得
    /// </summary>
    public static MstCat GetMstCat(int id)
	{
		// A linear search for the first cat with this id. Returns null when nothing matches.
		for (int i = 0; i < CatList.Count; ++i)
		{
			if (CatList[i].id == id)
			{
				return CatList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// マスタに定義されている最高レベルの取得
	/// </summary>
	public static MstLevel GetLastMstLevel() {
        // Picks the row with the largest level by comparison, so the result does not depend on row
        // order. Returns null only if LevelList is empty.
        MstLevel ret = null;
        for(int i = 0, n = LevelList.Count; i < n; ++i) {
            if(ret == null || LevelList[i].level > ret.level) {
                ret = LevelList[i];
            }
        }
        return ret;
	}

    /// <summary>
    /// Reduces GetMstLevelFromExp to a bare number and uses 0 to mean that no threshold has been
    /// reached. Callers can compare this number directly without a null check.
    /// </summary>
    public static int GetMstLevelNum(int exp) {
        MstLevel mstLevel = GetMstLevelFromExp(exp);
        if(mstLevel == null) {
            return 0;
        }

        return mstLevel.level;
    }

    /// <summary>
    /// Despite its name, it returns true when the text contains at least one character that is
    /// neither an ASCII space nor the ideographic space U+3000. It therefore answers whether there
    /// is content beyond those two kinds of spaces. An empty string, and one made only of those
    /// spaces, return false. A tab or newline counts as content and returns true. A null text
    /// throws NullReferenceException when its Length is read.
    /// </summary>
    public static bool CheckEmptyString(string text)
    {
        for (int i = 0, n = text.Length; i < n; ++i)
        {
            // The two nested tests act as one condition: the character differs from both kinds of
            // space. Each test turns the character into a one-character string before comparing,
            // so every character checked allocates strings.
            if (text[i].ToString() != " ")
            {
                if (text[i].ToString() != "　")
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Computes how much one material adds when polishing: a base of 1, plus 1 when the two
    /// buildings share an element, plus 2 for a rarity-2 material or 4 for a rarity-3 material,
    /// plus a tenth of the material's charm. Only the element is read from growth. For example, the
    /// same element, rarity 3 and charm 25 give 1 + 1 + 4 + 2 = 8. Passing null for either building
    /// throws NullReferenceException.
    /// </summary>
    public static int GetPolishAddValue(MstBuilding growth, MstBuilding material, int materialCharm) {
        const int ElementBase = 1;

        int ret = ElementBase;

        if(growth.element == material.element) {
            ret += 1;
        }

        // Rarity 1, or any other value that is neither 2 nor 3, adds nothing. The rarity bonus is
        // therefore 0, 2 or 4.
        if(material.rare == 2) {
            ret += 2;
        } else if(material.rare == 3) {
            ret += 4;
        }


        // Integer division drops the remainder: charm 9 adds 0 and charm 25 adds 2. Division
        // truncates toward zero, so a negative charm such as -15 subtracts 1 and could bring the
        // total below the base of 1.
        ret += materialCharm / 10;

        // With a charm of zero or more the result is at least 1. The largest fixed part is 1 + 1 +
        // 4 = 6, to which the charm term is added.
        return ret;
    }
}
