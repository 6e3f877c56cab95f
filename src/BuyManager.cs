/*
 * Buys and grants game items against the shared SaveData singleton. BuyItem resolves a currency
 * with GetCurrencyType and a unit price with GetPrice, checks the balance with CheckCurrency, and
 * records the held count and balance before the purchase. It then deducts with Payment, grants
 * with AddItem, and, if asked, posts a history record through SendHst. The snapshot must come
 * before Payment and AddItem, and the post-purchase count is read after AddItem, or the history
 * record would show wrong values. Item turns an underscore-separated string into a grant, and
 * GetSprite and GetPossesionNum map each category to an icon and a held count.
 */
using System;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

public class BuyManager : MonoBehaviour {
	static Action<JsonBase> _postSuccess;
	static Action _postFailure;

	/// <summary>
	/// Members from None through HeartShard take implicit values 0 to 20, and the rest are fixed at
	/// 1000 and above. SendHst sends the numeric value and Item.Create casts parsed ints back, so
	/// inserting a member before HeartShard shifts later values and changes what stored strings and
	/// history records mean. None of the 1000-range members has a case in AddItem, GetSprite,
	/// GetPossesionNum or GetCurrencyType.
	/// </summary>
	public enum Category
	{
		None = 0,				// なし
		Cat,					// ねこ
		Diamond,				// ダイヤ
		Building,				// 家具
		StorokeLife,			// ストローク制限
		Heart,					// ハート
		CatCapacityHouse,		// ねこスペース制限（ハウス）
		CatCapacityStudio,		// ねこスペース制限（スタジオ）
		PuzzleCross,			// クロスアイテム
		PuzzleRainbow,			// レインボーアイテム
		PuzzleBomb,				// ボムアイテム
		PuzzleShuffle,			// シャッフルアイテム
		PuzzleHammer,			// ハンマーアイテム
		PuzzleColorHammer,		// カラーハンマーアイテム
		Coin,					// コイン
		PadPoint,				// パッドポイント
		PuzzleContinue,			// パズル コンティニュー
		StageStar,				// ステージ星
		FurnitureCapacityHouse, // おかざり制限（ハウス）
		FurnitureCapacityStudio,// おかざり制限（スタジオ）
		HeartShard,				// ハートの欠片

		Roulette		= 1000,	// ルーレット
		RouletteShorter			= 1001,	// ルーレット時間短縮
		VisitFriend				= 1002,	// お友達訪問権
		SelectAttendant			= 1003,	// スタジオの付き人指名
		CatCharmLevelUp			= 1004,	// ねこの魅力度レベルアップ
		CouplingShorter			= 1005,	// つがいになるまでの時間短縮
		Greeting				= 1006,	// メッセージ送信
		CaptureStudio			= 1007,	// スタジオ記念カード撮影
		Share					= 1008,	// シェア
	}

	/// <summary>
	/// Values run Coin=0, Diamond=1, PadPoint=2, StageStar=3 and None=4, and GetCurrencyType casts
	/// a building's moneyType straight into this enum, so that numbering is shared. A cast value of
	/// 5 or more matches no member: CheckCurrency then returns false, Payment does nothing and
	/// CurrentCurrency returns -1.
	/// </summary>
	public enum CurrencyType
	{
		Coin,		// コイン
		Diamond,	// ダイヤ
		PadPoint,	// パッドポイント
		StageStar,	// ステージ星
		None,		// なし
	}

	/// <summary>
	/// A category, id and volume triple that AddItem(Item) grants as one call.
	/// </summary>
	public class Item
	{
		public BuyManager.Category itemCategory;
		public int itemId;
		public int itemVolume;

		public Item( BuyManager.Category itemCategory, int itemId, int itemVolume )
		{
			this.itemCategory = itemCategory;
			this.itemId = itemId;
			this.itemVolume = itemVolume;
		}

		/// <summary>
		/// Parses "category_id_volume", for example "3_12_2" gives Building, id 12 and volume 2.
		/// Fields after the third are ignored, so "3_12_2_x" parses the same. An empty string,
		/// fewer than three fields, an empty field or any non-integer field gives null. The
		/// category is not range-checked, so any int is cast as is.
		/// </summary>
		public static BuyManager.Item Create( string data )
		{
			if ( string.IsNullOrEmpty( data ) ) return null;

			string[] buf = data.Split( '_' );
			if ( buf != null && 3 <= buf.Length && !string.IsNullOrEmpty( buf[0] ) && !string.IsNullOrEmpty( buf[1] ) && !string.IsNullOrEmpty( buf[2] ) ) {

				int category	= 0;
				int itemId		= 0;
				int volume		= 0;
				bool ok			= true;
				
				// Each TryParse runs before "&& ok", so all three fields are parsed and ok ends
				// false if any one fails.
				ok = int.TryParse( buf[0], out category	) && ok;
				ok = int.TryParse( buf[1], out itemId	) && ok;
				ok = int.TryParse( buf[2], out volume	) && ok;

				if ( ok ) {
					return new BuyManager.Item( ( BuyManager.Category )category, itemId, volume );
				}
			}

			return null;
		}
	}
	
	/// <summary>
	/// オブジェクトを買う処理
	/// </summary>
	public static bool BuyItem( Category category, int itemId, int num, bool sendHistory = true )
	{
		// 通貨タイプ
		CurrencyType currencyType = GetCurrencyType( category, itemId );
		// None comes back for Cat, Diamond, a building with no master entry, and every category
		// without a currency case, so those cannot be bought through this overload.
		if ( currencyType == CurrencyType.None ) {
			return false;
		}
		
		// 購入価格
		int price = GetPrice( category, itemId ) * num;

		return BuyItem( category, itemId, num, currencyType, price, sendHistory );
	}
	/// <summary>
	/// オブジェクトを買う処理
	/// </summary>
	public static bool BuyItem( Category category, int itemId, int num, CurrencyType currencyType, int price, bool sendHistory = true )
	{
		// The caller supplies the currency and price, so this overload does no master-data lookup.
		// The balance check is the only guard before money is taken.
		if ( !CheckCurrency( currencyType, price ) ) {
			return false;
		}

		// 変更前
		int beforeNum		= GetPossesionNum( category, itemId );
		int beforeCurrency	= CurrentCurrency( currencyType );

		// 支払い
		Payment( currencyType, price );

		// 追加処理
		AddItem( category, itemId, num );

		// 履歴を送信	AddItemの後
		if ( sendHistory ) {
			// Arguments map as before balance to before_use, count before to state1, and count
			// after to state2, with state3 left at 0. Categories that GetPossesionNum does not
			// handle send -1 for both counts.
			SendHst( ( int )category, itemId, num, ( int )currencyType, price, beforeCurrency, beforeNum, GetPossesionNum( category, itemId ) );
		}

		return true;
	}
	public static void AddItem( Item item )
	{
		// A null item, for example from a failed Item.Create, is ignored.
		if ( item == null ) return;

		AddItem( item.itemCategory, item.itemId, item.itemVolume );
	}
	/// <summary>
	/// オブジェクトの追加
	/// </summary>
	public static void AddItem( Category category, int itemId, int num = 1 )
	{
		// Categories with no case, such as None, PuzzleContinue and the 1000-range values, change
		// nothing. No case checks num, so a negative num lowers a counter, and zero or a negative
		// num adds no cats or buildings.
		switch ( category ) {
		//---------------------------------
		case Category.Cat:
			// Each unit first reuses a relinquished record for that id, resetting it with
			// Initialize. Only when none is left does it create a new one, so num=3 with one
			// relinquished cat gives one reuse and two new records.
			for( int i = 0, max = num; i < max; ++i ) {
				// リリースしている猫から探して
				UserCatData userCatData = SaveData.Instance.GetRelinquishCatData( itemId );
				if ( userCatData != null ) {
					userCatData.Initialize();
				}
				// 無かったら新規に
				else {
					SaveData.Instance.AddNewCat( itemId );
				}
			}
			break;
		//---------------------------------
		case Category.Diamond:
			// Counters are added to directly, with no cap applied in this code.
			SaveData.Instance.diamond += num;
			break;
		//---------------------------------
		case Category.Building:
			// Works the same way as the Cat loop, reusing relinquished building records before
			// creating new ones.
			for( int i = 0, max = num; i < max; ++i ) {
				// リリースしている建物から探して
				UserBuildingData userBuildingData = SaveData.Instance.GetRelinquishBuildingData( itemId );
				if ( userBuildingData != null ) {
					userBuildingData.Initialize();
				}
				// 無かったら新規に
				else {
					SaveData.Instance.AddNewBuilding( itemId );
				}
			}
			break;
		//---------------------------------
		case Category.StorokeLife:
			SaveData.Instance.life += num;
			break;
		//---------------------------------
		case Category.Heart:
			SaveData.Instance.heart += num;
			break;
		//---------------------------------
		case Category.CatCapacityHouse:
			SaveData.Instance.catCapacityHouse += num;
			break;
		//---------------------------------
		case Category.CatCapacityStudio:
			SaveData.Instance.catCapacityStudio += num;
			break;
		//---------------------------------
		case Category.PuzzleCross:
			SaveData.Instance.puzzleCross += num;
			break;
		//---------------------------------
		case Category.PuzzleRainbow:
			SaveData.Instance.puzzleRainbow += num;
			break;
		//---------------------------------
		case Category.PuzzleBomb:
			SaveData.Instance.puzzleBomb += num;
			break;
		//---------------------------------
		case Category.PuzzleShuffle:
			SaveData.Instance.puzzleShuffle += num;
			break;
		//---------------------------------
		case Category.PuzzleHammer:
			SaveData.Instance.puzzleHammer += num;
			break;
		//---------------------------------
		case Category.PuzzleColorHammer:
			SaveData.Instance.puzzleColorHammer += num;
			break;
		//---------------------------------
		case Category.Coin:
			SaveData.Instance.coin += num;
			break;
		//---------------------------------
		case Category.PadPoint:
			SaveData.Instance.padPoint += num;
			break;
		//---------------------------------
		case Category.StageStar:
			SaveData.Instance.puzzleStar += num;
			break;
		//---------------------------------
		case Category.FurnitureCapacityHouse:
			SaveData.Instance.furnitureCapacityHouse += num;
			break;
		//---------------------------------
		case Category.FurnitureCapacityStudio:
			SaveData.Instance.furnitureCapacityStudio += num;
			break;
		//---------------------------------
		case Category.HeartShard:
			SaveData.Instance.heartShard += num;
			break;
		//---------------------------------
		}
	}

	/// <summary>
	/// 購入可能かの判定
	/// </summary>
	public static bool CheckCurrency( Category category, int itemId, int num )
	{
		// 通貨タイプ
		CurrencyType currencyType = GetCurrencyType( category, itemId );
		// Uses the same currency and price derivation as the first BuyItem overload, so both agree
		// on whether a purchase is allowed.
		if ( currencyType == CurrencyType.None ) {
			return false;
		}
		
		// 購入価格
		int price = GetPrice( category, itemId ) * num;

		return CheckCurrency( currencyType, price );
	}
	/// <summary>
	/// 購入可能かの判定
	/// </summary>
	public static bool CheckCurrency( CurrencyType currencyType, int price )
	{
		// Each currency is compared with its own SaveData field, and StageStar reads puzzleStar.
		// An equal balance passes, so 39 diamonds can buy a 39-diamond purchase.
		if ( currencyType == CurrencyType.Coin && SaveData.Instance.coin >= price ) {
			return true;
		}
		if ( currencyType == CurrencyType.Diamond && SaveData.Instance.diamond >= price ) {
			return true;
		}
		if ( currencyType == CurrencyType.PadPoint && SaveData.Instance.padPoint >= price ) {
			return true;
		}
		if ( currencyType == CurrencyType.StageStar && SaveData.Instance.puzzleStar >= price ) {
			return true;
		}
		// Reached for None or any unnamed currency value, so those are never payable.
		return false;
	}

	/// <summary>
	/// 通貨の現在持ち数を取得
	/// </summary>
	public static int CurrentCurrency( CurrencyType currencyType )
	{
		switch( currencyType ) {
		case CurrencyType.Coin:
			return SaveData.Instance.coin;
		case CurrencyType.Diamond:
			return SaveData.Instance.diamond;
		case CurrencyType.PadPoint:
			return SaveData.Instance.padPoint;
		case CurrencyType.StageStar:
			return SaveData.Instance.puzzleStar;
		default:
			// Returned for None or unnamed values. BuyItem never reaches this because
			// CheckCurrency rejects those currencies first.
			return -1;
		}
	}

	/// <summary>
	/// 支払い( 通貨を減らす )処理
	/// </summary>
	public static void Payment( CurrencyType currencyType, int price )
	{
		// No balance check is made here, so callers run CheckCurrency first, as BuyItem does. A
		// currency with no case leaves every balance unchanged.
		switch( currencyType ) {
		case CurrencyType.Coin:
			SaveData.Instance.coin -= price;
			break;
		case CurrencyType.Diamond:
			SaveData.Instance.diamond -= price;
			break;
		case CurrencyType.PadPoint:
			SaveData.Instance.padPoint -= price;
			break;
		case CurrencyType.StageStar:
			SaveData.Instance.puzzleStar -= price;
			break;
		}
	}

	/// <summary>
	/// スプライトを返す
	/// </summary>
	public static Sprite GetSprite( Category category, int itemId )
	{
		// Returns null when no sprite applies, so callers must allow for that.
		switch( category ) {
		//---------------------------------
		case Category.Cat:
		{
			// Cat and Building look up master data first and return null when the id has no entry,
			// before any atlas access.
			MstCat mstCat = MstData.GetMstCat( itemId );
			if ( mstCat == null ) return null;
			return SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
		}
		//---------------------------------
		case Category.Diamond:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "diamond" );
		}
		//---------------------------------
		case Category.Building:
		{
			MstBuilding mstBuilding = MstData.GetMstBuilding( itemId );
			if ( mstBuilding == null ) return null;
			return SpriteAtlasHolder.Instance.GetShopIcon( mstBuilding.id );
		}
		//---------------------------------
		case Category.StorokeLife:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "icon_heart_2" );
		}
		//---------------------------------
		case Category.Heart:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "icon_heart_1" );
		}
		//---------------------------------
		case Category.CatCapacityHouse:
		// Both cat-capacity categories share one icon.
		case Category.CatCapacityStudio:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "bt_catselect" );
		}
		//---------------------------------
		case Category.PuzzleCross:
		{
			return SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_1_5" );
		}
		//---------------------------------
		case Category.PuzzleRainbow:
		{
			return SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_19_1" );
		}
		//---------------------------------
		case Category.PuzzleBomb:
		{
			return SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_1_2" );
		}
		//---------------------------------
		case Category.PuzzleShuffle:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "item_2" );
		}
		//---------------------------------
		case Category.PuzzleHammer:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "item_1" );
		}
		//---------------------------------
		case Category.PuzzleColorHammer:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "item_3" );
		}
		//---------------------------------
		case Category.Coin:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "coin" );
		}
		//---------------------------------
		case Category.PadPoint:
		{
			return SpriteAtlasHolder.Instance.GetCurrencyIcon( CurrencyType.PadPoint );
		}
		//---------------------------------
		case Category.StageStar:
		{
			return SpriteAtlasHolder.Instance.GetCurrencyIcon( CurrencyType.StageStar );
		}
		//---------------------------------
		case Category.HeartShard:
		{
			return SpriteAtlasHolder.Instance.GetUISprite( "icon_heart_3" );
		}
		//---------------------------------
		default:
			// Reached by None, PuzzleContinue, both furniture-capacity categories and the
			// 1000-range values.
			return null;
		//---------------------------------
		}
	}

	/// <summary>
	/// 所持数を取得
	/// </summary>
	public static int GetPossesionNum( Category category, int itemId )
	{
		switch( category ) {
		//---------------------------------
		case Category.Cat:
			// For cats and buildings this counts the records held for that id rather than reading
			// a single counter.
			return SaveData.Instance.GetUserCatDataFromCatNo( itemId ).Count;
		//---------------------------------
		case Category.Diamond:
			return SaveData.Instance.diamond;
		//---------------------------------
		case Category.Building:
			return SaveData.Instance.GetUserBuildingDataList( itemId ).Count;
		//---------------------------------
		case Category.StorokeLife:
			return SaveData.Instance.life;
		//---------------------------------
		case Category.Heart:
			return SaveData.Instance.heart;
		//---------------------------------
		case Category.CatCapacityHouse:
			return SaveData.Instance.catCapacityHouse;
		//---------------------------------
		case Category.CatCapacityStudio:
			return SaveData.Instance.catCapacityStudio;
		//---------------------------------
		case Category.PuzzleCross:
			return SaveData.Instance.puzzleCross;
		//---------------------------------
		case Category.PuzzleRainbow:
			return SaveData.Instance.puzzleRainbow;
		//---------------------------------
		case Category.PuzzleBomb:
			return SaveData.Instance.puzzleBomb;
		//---------------------------------
		case Category.PuzzleShuffle:
			return SaveData.Instance.puzzleShuffle;
		//---------------------------------
		case Category.PuzzleHammer:
			return SaveData.Instance.puzzleHammer;
		//---------------------------------
		case Category.PuzzleColorHammer:
			return SaveData.Instance.puzzleColorHammer;
		//---------------------------------
		case Category.Coin:
			return SaveData.Instance.coin;
		//---------------------------------
		case Category.PadPoint:
			return SaveData.Instance.padPoint;
		//---------------------------------
		case Category.StageStar:
			return SaveData.Instance.puzzleStar;
		//---------------------------------
		case Category.FurnitureCapacityHouse:
			return SaveData.Instance.furnitureCapacityHouse;
		//---------------------------------
		case Category.FurnitureCapacityStudio:
			return SaveData.Instance.furnitureCapacityStudio;
		//---------------------------------
		case Category.HeartShard:
			return SaveData.Instance.heartShard;
		//---------------------------------
		default:
			// -1 marks a category with no held count, and BuyItem passes it into the history
			// record unchanged.
			return -1;
		//---------------------------------
		}
	}
	
	/// <summary>
	/// 通貨を取得
	/// </summary>
	public static CurrencyType GetCurrencyType( Category category, int itemId )
	{
		switch( category ) {
		//---------------------------------
		case Category.Cat:
			// Cats and diamonds return None, so the first BuyItem overload and
			// CheckCurrency(category, ...) reject them. They can still be granted through AddItem.
			return CurrencyType.None;
		//---------------------------------
		case Category.Diamond:
			return CurrencyType.None;
		//---------------------------------
		case Category.Building:
		{
			MstBuilding mstBuilding = MstData.GetMstBuilding( itemId );
			if ( mstBuilding == null ) return CurrencyType.None;
			// moneyType is cast without a range check, so its numbering must match CurrencyType.
			return ( CurrencyType )mstBuilding.moneyType;
		}
		//---------------------------------
		case Category.StorokeLife:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.Heart:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.CatCapacityHouse:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.CatCapacityStudio:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleCross:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleRainbow:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleBomb:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleShuffle:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleHammer:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleColorHammer:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.PuzzleContinue:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.Coin:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.FurnitureCapacityHouse:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.FurnitureCapacityStudio:
			return CurrencyType.Diamond;
		//---------------------------------
		case Category.HeartShard:
			return CurrencyType.Diamond;
		//---------------------------------
		default:
			// PadPoint, StageStar, None and the 1000-range categories fall here and cannot be
			// bought through the category-based overloads.
			return CurrencyType.None;
		//---------------------------------
		}
	}

	/// <summary>
	/// 購入金額を取得
	/// </summary>
	public static int GetPrice( Category category, int itemId )
	{
		switch( category ) {
		//---------------------------------
		case Category.Building:
		{
			MstBuilding mstBuilding = MstData.GetMstBuilding( itemId );
			// A missing building breaks out to the fallback price, but BuyItem has already
			// rejected it through GetCurrencyType.
			if ( mstBuilding == null ) break;
			return mstBuilding.money;
		}
		//---------------------------------
		case Category.PuzzleCross:
			return 10;
		//---------------------------------
		case Category.PuzzleRainbow:
			return 13;
		//---------------------------------
		case Category.PuzzleBomb:
			return 10;
		//---------------------------------
		case Category.PuzzleShuffle:
			return 15;
		//---------------------------------
		case Category.PuzzleHammer:
			return 15;
		//---------------------------------
		case Category.PuzzleColorHammer:
			return 20;
		//---------------------------------
		case Category.PuzzleContinue:
			return 15;
		//---------------------------------
		}
		// The fallback for every category without a price case. Any such category that still has a
		// currency needs 9999999 per unit to pass CheckCurrency.
		return 9999999;
	}

	#region Send Action
	/// <summary>
	/// 購入履歴を送信
	/// </summary>
	public static void SendHst( int category, int itemId, int volume, int currency, int price, int beforeUse, int state1 = 0, int state2 = 0, int state3 = 0 )
	{
		// The record is sent fire-and-forget, and both callbacks are empty, so a failed send is
		// ignored and never affects the purchase. The coin, diamond, pad_point and puzzle_star
		// balances are read when the call is made, which in BuyItem is after Payment, so they show
		// the post-purchase state.
		new JsonController<JsonBase>( Url.History( "InsertHstItem" ),
			( r ) =>
		{
			// なにもしない
		},
			() =>
		{
			// なにもしない
		}, "generate_id", MainManager.User.GenerateId,
			"item_category", category,
			"item_id", itemId,
			"volume", volume,
			"currency", currency,
			"price", price,
			"before_use", beforeUse,
			"coin", SaveData.Instance.coin,
			"diamond", SaveData.Instance.diamond,
			"pad_point", SaveData.Instance.padPoint,
			"puzzle_star", SaveData.Instance.puzzleStar,
			Post.State( 1 ), state1,
			Post.State( 2 ), state2,
			Post.State( 3 ), state3,
			"app_ver", Post.AppVerCode
		);
	}
	#endregion
}
