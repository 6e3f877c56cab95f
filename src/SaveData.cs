/*
 * Holds the player's whole save state in one scene component, reached through the static Instance,
 * and stores it in PlayerPrefs under several keys. Awake makes the first instance the shared one
 * and calls InitializeAllData. That loads underscore-joined int and string records, JSON lists of
 * buildings and cats, and digit or underscore lists for contests, achievements, puzzle ranks and
 * drops, then sets the language and catches timers up by the time since LogoutDateTime. Update
 * counts the life, heart, video and cat mix timers down each frame. SaveAllData writes every part
 * back, stamps the logout time and flushes PlayerPrefs once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class SaveData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. The static members SetLanguage, GetCatTotalCharmLevelFromElement and
	/// GetCatTotalCharmLevel read it, so they need that instance to exist.
	/// </summary>
	public static SaveData Instance = null;

	public static string FileServer {
		get { return "https://files.cdn.example/CatDays/"; }
	}
	public static string AssetBundle {
		// Built from FileServer with a fixed Android folder appended.
		get { return FileServer + "AssetBundles/Android/"; }
	}

	private const string PublicIdKey = "SaveData.PublicIdKey";
	/// <summary>
	/// Read and written straight through PlayerPrefs rather than through SaveAllData. Reads return
	/// an empty string until a value has been set.
	/// </summary>
	public static string PublicId {
		get { return PlayerPrefs.GetString (PublicIdKey, string.Empty); }
		set { PlayerPrefs.SetString (PublicIdKey, value); }
	}

	private const string FriendIdKey = "SaveData.FriendIdKey";
	public static string FriendId {
		get { return PlayerPrefs.GetString (FriendIdKey, string.Empty); }
		set { PlayerPrefs.SetString (FriendIdKey, value); }
	}

	private const string LogOutTimeKey = "SaveData.LogOutTimeKey";
	public DateTime LogoutDateTime {
		get { 
			// The time is stored with DateTime.ToString and read back with DateTime.Parse, both in
			// the current culture's format. With no stored key the default is new DateTime(),
			// which is year 1. On a first launch InitializeTime therefore sees a huge elapsed time
			// and refills life and heart to their maximums.
			return DateTime.Parse(PlayerPrefs.GetString(LogOutTimeKey, new DateTime().ToString()));
		}
		set {
			PlayerPrefs.SetString(LogOutTimeKey, value.ToString());
		}
	}

	public static void SetLanguage () {
		// Passes "Japanese" or "English" according to the japanese flag, so LoadIntData must have
		// run first.
		Localization.Initialize (SaveData.Instance.japanese ? "Japanese" : "English");
	}

	/// <summary>
	/// These initial values are the defaults for a new player. SetAllIntData only overwrites a
	/// field when its token is present and non-empty, so a field with no token keeps its default.
	/// </summary>
	public int coin;
	public int diamond;
	public int padPoint = 100;
	public int life = 20;
	public int puzzleStar;
	public int favoriteNo = 1;
	public int favoriteIdentity;
	public bool japanese = true;
	public int heart = 10;
	public int catCapacityHouse = 1;
	public int catCapacityStudio = 1;
	public bool lifeNotice = true;
	public bool heartNotice = true;
	public bool couplingNotice = true;
	public int selectBadge;
	public int polishSpring;
	public int polishSummer;
	public int polishAutumn;
	public int polishWinter;
	public int clearContestEasy;
	public int clearContestNormal;
	public int clearContestHard;
	public int clearContestVeryHard;
	public int puzzleCross;
	public int puzzleRainbow;
	public int puzzleBomb;
	public int puzzleShuffle;
	public int puzzleHammer;
	public int puzzleColorHammer;
	public bool alwaysOpenNews = true;
	/// <summary>
	/// The float timers are saved as whole seconds, because GetAllIntDataString casts them to int.
	/// A fraction of a second is lost on each save.
	/// </summary>
	public float rouletteVideoTimer;
	public int rouletteVideoShorter;
	public int totalLogin;
	public int itemUseTotal;
	public int puzzleClearTotal;
	public int plusContinue;
	public int puzzleGameOverTotal;
	public float addLifeTimer;
	public float addHeartTimer;
	public int totalCaptureCount;
	/// <summary>
	/// Stored and loaded at the IntDataEnum.TotalShareCount position.
	/// </summary>
	public int totlaShareCount;
	public int captureStudioCount;
	public int shareStudioRewardCount;
	public int shareAlbumRewardCount;
	public int sharePuzzleRewardCount;
	public int shareProfileRewardCount;
	public int shareContestCaptureRewardCount;
	public int shareContestResultRewardCount;
	public int convertPadPoint;
	public int convertDiamond;
	public int appRateCount;
	public int secondAppRateFlg;
	public int newestLimitedCat;
	public int heartShard;
	public int furnitureCapacityHouse = 5;
	public int furnitureCapacityStudio = 5;
	public int useFriendCount;
	public float heartVideoTimer;
	public int mainTutorial;
	public int studioTutorial;
	public int contestTutorial;

	public enum PlatformType { IOS = 0, Android = 1 }	// Post.IOS と同じ番号

	/// <summary>
	/// Each member's position is the index of its token in the saved int string. Max is a count and
	/// is never written. A new member belongs before Max, and needs a case in SetIntData and a
	/// token at the same position in GetAllIntDataString. A member inserted in the middle would
	/// shift every later token of existing saves into the wrong field.
	/// </summary>
	public enum IntDataEnum
	{
		Coin,
		Diamond,
		PadPoint,
		Life,
		PuzzleStar,
		FavoriteNo, 
		FavoriteIdentity,
		Japanese,
		Heart,
		CatCapacityHouse,
		CatCapacityStudio,
		LifeNotice,
		HeartNotice,
		CouplingNotice,
		SelectBadge,
		PolishSpring,
		PolishSummer,
		PolishAutumn,
		PolishWinter,
		ClearContestEasy,
		ClearContestNormal,
		ClearContestHard,
		ClearContestVeryHard,
		PuzzleCross,
		PuzzleRainbow,
		PuzzleBomb,
		PuzzleShuffle,
		PuzzleHammer,
		PuzzleColorHammer,
		AlwaysOpenNews,
		RouletteVideoTimer,
		RouletteVideoShorter,
		TotalLogin,
		ItemUseTotal,
		PuzzleClearTotal,
		PlusContinue,
		PuzzleGameOverTotal,
		AddLifeTimer,
		AddHeartTimer,
		TotalCaptureCount,
		TotalShareCount,
		CaptureStudioCount,
		ShareStudioRewardCount,
		ShareAlbumRewardCount,
		SharePuzzleRewardCount,
		ShareProfileRewardCount,
		ShareContestCaptureRewardCount,
		ShareContestResultRewardCount,
		ConvertPadPoint,
		ConvertDiamond,
		AppRateCount,
		SecondAppRateFlg,
		NewestLimitedCat,
		HeartShard,
		FurnitureCapacityHouse,
		FurnitureCapacityStudio,
		UseFriendCount,
		HeartVideoTimer,
		MainTutorial,
		StudioTutorial,
		ContestTutorial,

		Max,
	}
	
	/// <summary>
	/// Only the first character is used, as the char passed to Split.
	/// </summary>
	private const string IntDataSeparator = "_";
	private const string IntDataKey = "SaveData.IntDataKey";
	/// <summary>
	/// Upper bound applied by SetPlusContinue.
	/// </summary>
	private const int PlusContinueMax = 5;

	/// <summary>
	/// Routes one parsed token to its field by enum position. A position with no case, such as Max
	/// or anything beyond it, is ignored, so extra tokens in a longer string change nothing.
	/// </summary>
	private void SetIntData(IntDataEnum intDataEnum, int value)
	{
		switch(intDataEnum)
		{
		case IntDataEnum.Coin:
			coin = value;
			break;
		case IntDataEnum.Diamond:
			diamond = value;
			break;
		case IntDataEnum.PadPoint:
			padPoint = value;
			break;
		case IntDataEnum.Life:
			life = value;
			break;
		case IntDataEnum.PuzzleStar:
			puzzleStar = value;
			break;
		case IntDataEnum.FavoriteNo:
			favoriteNo = value;
			break;
		case IntDataEnum.FavoriteIdentity:
			favoriteIdentity = value;
			break;
		case IntDataEnum.Japanese:
			// Only the value 1 gives true. 0, 2 or any other value gives false, which matches the
			// 1/0 that GetAllIntDataString writes for bools.
			japanese = value == 1 ? true : false;
			break;
		case IntDataEnum.Heart:
			heart = value;
			break;
		case IntDataEnum.CatCapacityHouse:
			catCapacityHouse = value;
			break;
		case IntDataEnum.CatCapacityStudio:
			catCapacityStudio = value;
			break;
		case IntDataEnum.LifeNotice:
			lifeNotice = value == 1 ? true : false;
			break;
		case IntDataEnum.HeartNotice:
			heartNotice = value == 1 ? true : false;
			break;
		case IntDataEnum.CouplingNotice:
			couplingNotice = value == 1 ? true : false;
			break;
		case IntDataEnum.SelectBadge:
			selectBadge = value;
			break;
		case IntDataEnum.PolishSpring:
			polishSpring = value;
			break;
		case IntDataEnum.PolishSummer:
			polishSummer = value;
			break;
		case IntDataEnum.PolishAutumn:
			polishAutumn = value;
			break;
		case IntDataEnum.PolishWinter:
			polishWinter = value;
			break;
		case IntDataEnum.ClearContestEasy:
			clearContestEasy = value;
			break;
		case IntDataEnum.ClearContestNormal:
			clearContestNormal = value;
			break;
		case IntDataEnum.ClearContestHard:
			clearContestHard = value;
			break;
		case IntDataEnum.ClearContestVeryHard:
			clearContestVeryHard = value;
			break;
		case IntDataEnum.PuzzleCross:
			puzzleCross = value;
			break;
		case IntDataEnum.PuzzleRainbow:
			puzzleRainbow = value;
			break;
		case IntDataEnum.PuzzleBomb:
			puzzleBomb = value;
			break;
		case IntDataEnum.PuzzleShuffle:
			puzzleShuffle = value;
			break;
		case IntDataEnum.PuzzleHammer:
			puzzleHammer = value;
			break;
		case IntDataEnum.PuzzleColorHammer:
			puzzleColorHammer = value;
			break;
		case IntDataEnum.AlwaysOpenNews:
			alwaysOpenNews = value == 1 ? true : false;
			break;
		case IntDataEnum.RouletteVideoTimer:
			// The whole seconds that were saved go back into the float timer.
			rouletteVideoTimer = value;
			break;
		case IntDataEnum.RouletteVideoShorter:
			rouletteVideoShorter = value;
			break;
		case IntDataEnum.TotalLogin:
			totalLogin = value;
			break;
		case IntDataEnum.ItemUseTotal:
			itemUseTotal = value;
			break;
		case IntDataEnum.PuzzleClearTotal:
			puzzleClearTotal = value;
			break;
		case IntDataEnum.PlusContinue:
			plusContinue = value;
			break;
		case IntDataEnum.PuzzleGameOverTotal:
			puzzleGameOverTotal = value;
			break;
		case IntDataEnum.AddLifeTimer:
			addLifeTimer = value;
			break;
		case IntDataEnum.AddHeartTimer:
			addHeartTimer = value;
			break;
		case IntDataEnum.TotalCaptureCount:
			totalCaptureCount = value;
			break;
		case IntDataEnum.TotalShareCount:
			totlaShareCount = value;
			break;
		case IntDataEnum.CaptureStudioCount:
			captureStudioCount = value;
			break;
		case IntDataEnum.ShareStudioRewardCount:
			shareStudioRewardCount = value;
			break;
		case IntDataEnum.ShareAlbumRewardCount:
			shareAlbumRewardCount = value;
			break;
		case IntDataEnum.SharePuzzleRewardCount:
			sharePuzzleRewardCount = value;
			break;
		case IntDataEnum.ShareProfileRewardCount:
			shareProfileRewardCount = value;
			break;
		case IntDataEnum.ShareContestCaptureRewardCount:
			shareContestCaptureRewardCount = value;
			break;
		case IntDataEnum.ShareContestResultRewardCount:
			shareContestResultRewardCount = value;
			break;
		case IntDataEnum.ConvertPadPoint:
			convertPadPoint = value;
			break;
		case IntDataEnum.ConvertDiamond:
			convertDiamond = value;
			break;
		case IntDataEnum.AppRateCount:
			appRateCount = value;
			break;
		case IntDataEnum.SecondAppRateFlg:
			secondAppRateFlg = value;
			break;
		case IntDataEnum.NewestLimitedCat:
			newestLimitedCat = value;
			break;
		case IntDataEnum.HeartShard:
			heartShard = value;
			break;
		case IntDataEnum.FurnitureCapacityHouse:
			furnitureCapacityHouse = value;
			break;
		case IntDataEnum.FurnitureCapacityStudio:
			furnitureCapacityStudio = value;
			break;
		case IntDataEnum.UseFriendCount:
			useFriendCount = value;
			break;
		case IntDataEnum.HeartVideoTimer:
			heartVideoTimer = value;
			break;
		case IntDataEnum.MainTutorial:
			mainTutorial = value;
			break;
		case IntDataEnum.StudioTutorial:
			studioTutorial = value;
			break;
		case IntDataEnum.ContestTutorial:
			contestTutorial = value;
			break;
		}
	}

	public static string IntData {
		get { return PlayerPrefs.GetString (IntDataKey, string.Empty); }
		set { PlayerPrefs.SetString (IntDataKey, value); }
	}

	/// <summary>
	/// With no stored record this is a first run. The language comes from the system language. The
	/// capacities are set to the same values as their field initializers.
	/// </summary>
	public void LoadIntData () {
		if (PlayerPrefs.HasKey (IntDataKey)) {
			SetAllIntData (IntData);
		} else {
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				japanese = true;
			} else {
				japanese = false;
			}
			
			catCapacityHouse = 1;
			catCapacityStudio = 1;
			furnitureCapacityHouse = 5;
			furnitureCapacityStudio = 5;
		}
	}
	
	/// <summary>
	/// Splits on '_' and sends token i to IntDataEnum i. For example, "5__20" sets coin to 5,
	/// leaves diamond unchanged because its token is empty, and sets padPoint to 20. A string from
	/// an older save with fewer tokens leaves the later fields at their current values. A
	/// non-numeric token makes int.Parse throw.
	/// </summary>
	public void SetAllIntData (string data) {
		string[] ss = data.Split (IntDataSeparator [0]);
		if (ss != null) {
			for (int i = 0, n = ss.Length; i < n; i++) {
				if (!string.IsNullOrEmpty(ss[i])) {
					SetIntData ((IntDataEnum)i, int.Parse(ss[i]));
				}
			}
		}
	}

	/// <summary>
	/// Only sets the PlayerPrefs value. Writing it to disk waits for a PlayerPrefs.Save call, such
	/// as the one at the end of SaveAllData.
	/// </summary>
	public void SaveIntData () {
		IntData = GetAllIntDataString ();
	}

	/* ========================== */
	/* ポリッシュ */
	/* ========================== */
	public int GetPolishCount (int element)
	{
		// Element 1 to 4 picks spring, summer, autumn or winter. Any other value returns 0.
		switch (element) {
		case 1:
			return polishSpring;
		case 2:
			return polishSummer;
		case 3:
			return polishAutumn;
		case 4:
			return polishWinter;
		default:
			return 0;
		}
	}

	public void AddPolishCount (int element, int num)
	{
		// An element outside 1 to 4 changes nothing. num is added without a lower or upper limit.
		switch (element) {
		case 1:
			polishSpring += num;
			break;
		case 2:
			polishSummer += num;
			break;
		case 3:
			polishAutumn += num;
			break;
		case 4:
			polishWinter += num;
			break;
		}
	}

	/// <summary>
	/// Level 1 to 4 maps to easy, normal, hard and very hard. Any other level returns 0.
	/// </summary>
	public int GetClearContest (int level)
	{
		switch (level) {
		case 1:
			return clearContestEasy;
		case 2:
			return clearContestNormal;
		case 3:
			return clearContestHard;
		case 4:
			return clearContestVeryHard;
		default:
			return 0;
		}
	}

	/// <summary>
	/// An unknown level changes nothing.
	/// </summary>
	public void AddClearContest (int level)
	{
		switch (level) {
		case 1:
			clearContestEasy++;
			break;
		case 2:
			clearContestNormal++;
			break;
		case 3:
			clearContestHard++;
			break;
		case 4:
			clearContestVeryHard++;
			break;
		}
	}

	public int GetPlusContinue ()
	{
		return plusContinue;
	}

	/// <summary>
	/// Clamps into 0..PlusContinueMax. For example, 7 becomes 5 and -1 becomes 0.
	/// </summary>
	public void SetPlusContinue (int num)
	{
		plusContinue = num;
		if (plusContinue > PlusContinueMax) {
			plusContinue = PlusContinueMax;
		} else if (plusContinue < 0) {
			plusContinue = 0;
		}
	}

	/// <summary>
	/// Adds one login and zeroes the per-login counters. totalCaptureCount and totlaShareCount are
	/// not reset. Nothing is saved here.
	/// </summary>
	public void LoginBonusAction ()
	{
		totalLogin++;
		captureStudioCount = 0;
		shareStudioRewardCount = 0;
		shareAlbumRewardCount = 0;
		sharePuzzleRewardCount = 0;
		shareProfileRewardCount = 0;
		shareContestCaptureRewardCount = 0;
		shareContestResultRewardCount = 0;
		convertPadPoint = 0;
		convertDiamond = 0;
		useFriendCount = 0;
	}

	/* ========================== */
	/* 文字列データ */
	/* ========================== */
	public string comment = string.Empty;
	/// <summary>
	/// Saved in StringDataEnum order by GetAllStringDataString.
	/// </summary>
	public string userName = string.Empty;
	public string takeoverPassword = string.Empty;
	public string takeoverUid = string.Empty;
	
	/// <summary>
	/// As with IntDataEnum, each member's position is its field's index in the saved string, and
	/// Max is only a count.
	/// </summary>
	public enum StringDataEnum
	{
		Comment,
		UserName,
		TakeoverPassword,
		TakeoverUid,
		
		Max,
	}
	
	private const string StringDataSeparator = "_";
	// 入力された文字列の中の区切り文字はこの文字で書き、読む時に戻す
	private const string StringDataSeparatorInText = "\u001F";
	private const string StringDataKey = "SaveData.StringDataKey";

	public string GetAllStringDataString() {
		string value = string.Empty;
		value += comment.Replace(StringDataSeparator, StringDataSeparatorInText);
		value += "_"+userName.Replace(StringDataSeparator, StringDataSeparatorInText);
		value += "_"+takeoverPassword.Replace(StringDataSeparator, StringDataSeparatorInText);
		value += "_"+takeoverUid;
		return value;
	}
	
	private void SetStringData(StringDataEnum stringDataEnum, string value)
	{
		switch(stringDataEnum)
		{
		case StringDataEnum.Comment:
			comment = value;
			break;
		case StringDataEnum.UserName:
			userName = value;
			break;
		case StringDataEnum.TakeoverPassword:
			takeoverPassword = value;
			break;
		case StringDataEnum.TakeoverUid:
			takeoverUid = value;
			break;
		}
	}

	public static string StringData {
		get { return PlayerPrefs.GetString (StringDataKey, string.Empty); }
		set { PlayerPrefs.SetString (StringDataKey, value); }
	}

	/// <summary>
	/// With no stored record the string fields keep their empty initial values.
	/// </summary>
	public void LoadStringData () {
		if (PlayerPrefs.HasKey (StringDataKey)) {
			SetAllStringData (StringData);
		} else {
		}
	}
	
	/// <summary>
	/// Splits on '_', sends token i to StringDataEnum i and turns U+001F back into '_'. Empty
	/// tokens are skipped, so a field saved as empty keeps its in-memory value rather than being
	/// cleared.
	/// </summary>
	public void SetAllStringData (string data) {
		string[] ss = data.Split (StringDataSeparator [0]);
		if (ss != null) {
			for (int i = 0, n = ss.Length; i < n; i++) {
				if (!string.IsNullOrEmpty(ss[i])) {
					SetStringData ((StringDataEnum)i, ss[i].Replace(StringDataSeparatorInText, StringDataSeparator));
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the PlayerPrefs value without flushing.
	/// </summary>
	public void SaveStringData () {
		StringData = GetAllStringDataString ();
	}


	/* ====================== */
	/* 建物所持データ */
	/* ====================== */
	private const string BuildingKey = "SaveData.Building";
	/// <summary>
	/// Joins the ConvertToString output of each entry in GetUserBuildingString.
	/// </summary>
	private const string BuildingDataSeparator = ",";
	
	/// <summary>
	/// Assigned in InitializeAllData from LoadUserBuilding, which always gives it a non-null data
	/// list. Most methods below index data without a null check.
	/// </summary>
	public UserBuilding UserBuilding;

	/// <summary>
	/// Counts entries with this itemNo, excluding relinquished ones.
	/// </summary>
	public int GetBuildingPossesionNum (int id) {
		int num = 0;
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data [i].useFlag != (int)UseFlag.Relinquish) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Also matches relinquished entries, so the result stays true once any building with this id
	/// has ever been added to the list.
	/// </summary>
	public bool HaveObtainedBuilding (int id) {
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Total count of buildings, excluding relinquished ones.
	/// </summary>
	public int GetBuildingPossesionNum () {
		int num = 0;
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].useFlag != (int)UseFlag.Relinquish) {
				num++;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Finds the first relinquished entry of this id, moves it to the end of the list and returns
	/// the same object so the caller can reuse it. Returns null when there is none. The loop
	/// returns straight after RemoveAt, so the index shift does not affect it.
	/// </summary>
	public UserBuildingData GetRelinquishBuildingData (int id) {
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data [i].useFlag == (int)UseFlag.Relinquish) {
				UserBuildingData ret = UserBuilding.data [i];
				UserBuilding.data.RemoveAt(i);
				UserBuilding.data.Add(ret);
				return ret;
			}
		}
		return null;
	}
	
	/// <summary>
	/// An id with no master record adds nothing. The new entry's typeSort is the current count of
	/// non-relinquished entries of that id, which places it after them. The list is saved and
	/// flushed immediately.
	/// </summary>
	public void AddNewBuilding (int id) {
		MstBuilding mstBuilding = MstData.GetMstBuilding (id);
		if (mstBuilding == null) {
			return;
		}
		
		int identity = GetBuildingIdentity (id);
		
		// UserBuilding.data has already been used by GetBuildingIdentity, so this overload does
		// not hit its null return here.
		UserBuilding.data.Add (new UserBuildingData (id, identity, (int)UseFlag.None, GetUserBuildingDataList(id).Count));
		
		SaveBuildingData (true);
	}
	
	/// <summary>
	/// Returns one more than the highest identity with this itemNo, counting relinquished entries,
	/// and 0 when there is none. For example, identities 0 and 3 give 4, so identities are never
	/// reused.
	/// </summary>
	public int GetBuildingIdentity (int id) {
		int identity = -1;
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data [i].identity > identity) {
				identity = UserBuilding.data [i].identity;
			}
		}
		identity++;
		return identity;
	}
	
	/// <summary>
	/// Returns the first entry of this id whose useFlag is None, or null.
	/// </summary>
	public UserBuildingData GetUnusedBuildingData (int id) {
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data[i].useFlag == (int)UseFlag.None) {
				return UserBuilding.data [i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns null only when UserBuilding or its data is null. Otherwise returns the
	/// non-relinquished entries of this id in list order, possibly as an empty list.
	/// </summary>
	public List<UserBuildingData> GetUserBuildingDataList (int id) {
		List<UserBuildingData> list = new List<UserBuildingData> ();
		if (UserBuilding == null || UserBuilding.data == null) {
			return null;
		}
		
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data[i].useFlag != (int)UseFlag.Relinquish) {
				list.Add (UserBuilding.data [i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Counts entries whose useFlag equals the given flag exactly, which can include Relinquish.
	/// </summary>
	public int GetBuildingNum(int id, UseFlag useFlag) {
		int num = 0;
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == id && UserBuilding.data[i].useFlag == (int)useFlag) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts distinct itemNo values, including relinquished entries.
	/// </summary>
	public int GetBuildingTypeNum () {
		List<int> IdList = new List<int>();

		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (!IdList.Contains(UserBuilding.data[i].itemNo)){
				IdList.Add(UserBuilding.data[i].itemNo);
			}
		}
		return IdList.Count;
	}

	/// <summary>
	/// Collects every entry of the same itemNo, including ones already relinquished. The target's
	/// typeSort is set to 99999 before sorting, so its place comes from that value rather than its
	/// old slot. Renumbering then gives the group consecutive typeSort values starting at 0. Erase
	/// runs only after that renumbering.
	/// </summary>
	public void RelinquishBuilding (UserBuildingData userBuilding) {
		List<UserBuildingData> list = new List<UserBuildingData> ();
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (UserBuilding.data [i].itemNo == userBuilding.itemNo) {
				list.Add (UserBuilding.data [i]);
			}
		}
		
		userBuilding.typeSort = 99999;
		list.Sort (UserBuildingData.CompareSort);
		
		for (int i = 0, n = list.Count; i < n; i++) {
			list [i].typeSort = i;
		}
		
		userBuilding.Erase ();
	}

	/// <summary>
	/// Returns the comma-joined entries of this category, or an empty string when there are none or
	/// the data is missing.
	/// </summary>
	public string GetUserBuildingString (BuildingCategory buildingCategory)
	{
		List<UserBuildingData> userBuildingDataList = GetUserBuildingDataList (buildingCategory);
		string buf = string.Empty;
		if (userBuildingDataList == null || userBuildingDataList.Count == 0) {
			return buf;
		}
		
		for (int i = 0, n = userBuildingDataList.Count; i < n; i++) {
			if (i > 0) {
				buf += BuildingDataSeparator;
			}
			buf += userBuildingDataList [i].ConvertToString ();
		}
		return buf;
	}
	
	/// <summary>
	/// Sorts the shared UserBuilding.data in place, which reorders it for every caller. The master
	/// record is looked up again only when itemNo differs from the previous entry's. Entries with
	/// no master record are skipped. useFlag is not checked, so relinquished entries are included.
	/// </summary>
	public List<UserBuildingData> GetUserBuildingDataList (BuildingCategory buildingCategory)
	{
		List<UserBuildingData> list = new List<UserBuildingData>();
		if (UserBuilding == null || UserBuilding.data == null) {
			return null;
		}
		
		UserBuilding.data.Sort (UserBuildingData.CompareSort);
		
		MstBuilding mstBuilding = null;
		for (int i = 0, n = UserBuilding.data.Count; i < n; i++) {
			if (mstBuilding == null || mstBuilding.id != UserBuilding.data [i].itemNo) {
				mstBuilding = MstData.GetMstBuilding (UserBuilding.data [i].itemNo);
			}
			
			if (mstBuilding == null) {
				continue;
			}
			
			if (mstBuilding.category == (int)buildingCategory) {
				list.Add (UserBuilding.data [i]);
			}
		}
		
		return list;
	}

	/// <summary>
	/// Sorts before serializing so the stored JSON follows CompareSort order. It flushes only when
	/// save is true, and SaveAllData passes false and flushes once at its end.
	/// </summary>
	public void SaveBuildingData (bool save = false)
	{
		UserBuilding.data.Sort (UserBuildingData.CompareSort);
		
		string json = JsonUtility.ToJson (UserBuilding);
		SaveUserBuildingPrefs (json, save);
	}
	
	public void SaveUserBuildingPrefs (string json, bool save = false)
	{
		PlayerPrefs.SetString (BuildingKey, json);
		if (save) {
			PlayerPrefs.Save ();
		}
	}
	
	/// <summary>
	/// The returned object always has a non-null data list. A new player gets an empty building
	/// list.
	/// </summary>
	public UserBuilding LoadUserBuilding ()
	{
		UserBuilding userBuilding = null;
		if (PlayerPrefs.HasKey (BuildingKey)) {
			string json = LoadUserBuildingPrefs ();
			
			userBuilding = JsonUtility.FromJson<UserBuilding> (json);
			if (userBuilding.data == null) {
				userBuilding.data = new List<UserBuildingData> ();
			}
			return userBuilding;
		}
		
		userBuilding = new UserBuilding ();
		userBuilding.data = new List<UserBuildingData> ();
		return userBuilding;
	}

	public string LoadUserBuildingPrefs ()
	{
		return PlayerPrefs.GetString (BuildingKey, string.Empty);
	}

	/* ====================== */
	/* 猫所持データ */
	/* ====================== */
	private const string CatKey = "SaveData.Cat";
	/// <summary>
	/// Joins the ConvertToString output of each cat in GetUserCatString.
	/// </summary>
	private const string CatDataSeparator = ",";
	
	public UserCat UserCat;

	/// <summary>
	/// Subtracts the offline seconds from wait for cats that are mixing. It skips relinquished
	/// cats, cats whose mix is None, and cats already at 0, and clamps at 0. For example, wait 100
	/// after 30 seconds away becomes 70; after 300 seconds it becomes 0.
	/// </summary>
	private void InitializeCatTime ( float minusTime) {
		if (UserCat == null) {
			return;
		}
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish || UserCat.data[i].mix == (int)MixType.None || UserCat.data[i].wait == 0) {
				continue;
			}
			
			UserCat.data[i].wait -= minusTime;
			if (UserCat.data[i].wait < 0) {
				UserCat.data[i].wait = 0;
			}
		}
	}
	
	/// <summary>
	/// Per-frame version of InitializeCatTime, subtracting Time.deltaTime under the same skip and
	/// clamp rules.
	/// </summary>
	private void UpdateCatTime () {
		if (UserCat == null) {
			return;
		}
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish || UserCat.data[i].mix == (int)MixType.None || UserCat.data[i].wait == 0) {
				continue;
			}
			
			UserCat.data[i].wait -= Time.deltaTime;
			if (UserCat.data[i].wait < 0) {
				UserCat.data[i].wait = 0;
			}
		}
	}

	/// <summary>
	/// Non-relinquished cats whose mix equals the given value.
	/// </summary>
	public List<UserCatData> GetMixUserCatData (int mix) {
		List<UserCatData> mixCatList = new List<UserCatData> ();
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag != (int)UseFlag.Relinquish && UserCat.data[i].mix == mix) {
				mixCatList.Add (UserCat.data [i]);
			}
		}
		return mixCatList;
	}

	/// <summary>
	/// Matches catNo and identity, including relinquished cats, and returns null if there is no
	/// match.
	/// </summary>
	public UserCatData GetUserCatData (int id, int identity) {
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].identity == identity) {
				return UserCat.data [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first cat with this catNo and typeSort, relinquished or not.
	/// </summary>
	public UserCatData GetUserCatDataFromTypeSort (int id, int typeSort) {
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].typeSort == typeSort) {
				return UserCat.data [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same reuse pattern as GetRelinquishBuildingData: the found entry is moved to the end of the
	/// list and returned.
	/// </summary>
	public UserCatData GetRelinquishCatData (int id) {
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].useFlag == (int)UseFlag.Relinquish) {
				UserCatData ret = UserCat.data [i];
				UserCat.data.RemoveAt(i);
				UserCat.data.Add(ret);
				return ret;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Non-relinquished cats of this catNo. Its count is the typeSort that AddNewCat gives a new
	/// cat.
	/// </summary>
	public List<UserCatData> GetUserCatDataFromCatNo (int catNo) {
		List<UserCatData> list = new List<UserCatData>();
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].catNo == catNo && UserCat.data[i].useFlag != (int)UseFlag.Relinquish) {
				list.Add(UserCat.data[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Matches the flag exactly, so passing Relinquish returns relinquished cats.
	/// </summary>
	public List<UserCatData> GetUserCatDataFromUseFlag(UseFlag useFlag) {
		List<UserCatData> list = new List<UserCatData>();
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag == (int)useFlag) {
				list.Add(UserCat.data[i]);
			}
		}
		return list;
	}

	public int GetCatPossesionNum (int id) {
		int num = 0;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].useFlag != (int)UseFlag.Relinquish) {
				num++;
			}
		}
		return num;
	}

	public int GetCatPossesionNum () {
		int num = 0;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag != (int)UseFlag.Relinquish) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cats that are neither relinquished nor mixing.
	/// </summary>
	public int GetAvailableCatNum () {
		int num = 0;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].useFlag != (int)UseFlag.Relinquish && UserCat.data[i].mix == (int)MixType.None) {
				num++;
			}
		}
		return num;
	}

	public int GetCatNum(int id, UseFlag useFlag) {
		int num = 0;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data[i].catNo == id && UserCat.data[i].useFlag == (int)useFlag) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts distinct catNo values, including relinquished cats.
	/// </summary>
	public int GetCatTypeNum () {
		List<int> IdList = new List<int>();

		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (!IdList.Contains(UserCat.data[i].catNo)){
				IdList.Add(UserCat.data[i].catNo);
			}
		}
		return IdList.Count;
	}
	
	//猫取得
	public void AddNewCat (int id)
	{
		// An id with no master record adds nothing. Otherwise the cat gets the next identity and a
		// typeSort after the owned cats of that id, and the list is saved and flushed.
		MstCat mstCat = MstData.GetMstCat (id);
		if (mstCat == null) {
			return;
		}

		int identity = GetCatIdentity (id);

		UserCat.data.Add (new UserCatData (id, identity, (int)UseFlag.None, GetUserCatDataFromCatNo(id).Count));

		SaveCatData (true);
	}

	/// <summary>
	/// One more than the highest identity of this catNo, including relinquished cats, and 0 for the
	/// first cat.
	/// </summary>
	public int GetCatIdentity (int id)
	{
		int identity = -1;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].identity > identity) {
				identity = UserCat.data [i].identity;
			}
		}
		identity++;
		return identity;
	}

	public List<UserCatData> GetUserCatDataList (int id) {
		List<UserCatData> list = new List<UserCatData> ();
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == id && UserCat.data [i].useFlag != (int)UseFlag.Relinquish) {
				list.Add (UserCat.data [i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Sums MstData.GetMstLevelNum of each owned cat's stroke over every master cat with this
	/// element. Relinquished cats are excluded by GetUserCatDataFromCatNo.
	/// </summary>
	public static int GetCatTotalCharmLevelFromElement (int element) {
		int lev = 0;
		List<MstCat> mstCatList = MstData.GetMstCatFromElement (element);
		for (int i = 0, n = mstCatList.Count; i < n; i++) {
			List<UserCatData> userCatList = Instance.GetUserCatDataFromCatNo (mstCatList[i].id);
			for (int j = 0, m = userCatList.Count; j < m; j++) {
				lev += MstData.GetMstLevelNum (userCatList [j].stroke);
			}
		}
		return lev;
	}

	/// <summary>
	/// Same sum over all non-relinquished cats regardless of element.
	/// </summary>
	public static int GetCatTotalCharmLevel () {
		int lev = 0;
		List<UserCatData> userCatDataList = Instance.UserCat.data;
		for (int j = 0, m = userCatDataList.Count; j < m; j++) {
			if (userCatDataList [j].useFlag == (int)UseFlag.Relinquish) {
				continue;
			}
			lev += MstData.GetMstLevelNum (userCatDataList [j].stroke);
		}
		return lev;
	}
	
	/// <summary>
	/// Orders the cats of this catNo by typeSort, then identity, and renumbers them from 0. For
	/// example, cats with typeSort 0, 1, 2 and identities 0, 1, 2: relinquishing identity 0 gives
	/// it 99999, the sort yields identities 1, 2, 0, and they become typeSort 0, 1, 2. Already
	/// relinquished cats of the same catNo are renumbered as well.
	/// </summary>
	public void RelinquishCat (UserCatData userCat) {
		List<UserCatData> list = new List<UserCatData> ();
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == userCat.catNo) {
				list.Add (UserCat.data [i]);
			}
		}
		
		userCat.typeSort = 99999;
		list.Sort (delegate(UserCatData a, UserCatData b) {
			if (a.typeSort < b.typeSort) {
				return -1;
			}
			if (a.typeSort > b.typeSort) {
				return 1;
			}
			if (a.identity < b.identity) {
				return -1;
			}
			if (a.identity > b.identity) {
				return 1;
			}
			return 0;
		});
		
		for (int i = 0, n = list.Count; i < n; i++) {
			list [i].typeSort = i;
		}
		
		userCat.Erase ();
	}

	/// <summary>
	/// Returns the non-relinquished cat of this catNo with the highest typeSort. On a tie the
	/// earlier one in the list wins, because the comparison is strict.
	/// </summary>
	public UserCatData GetLastAddCatData (int catNo) {
		UserCatData addedUserCat = null;
		for (int i = 0, n = UserCat.data.Count; i < n; i++) {
			if (UserCat.data [i].catNo == catNo && UserCat.data[i].useFlag != (int)UseFlag.Relinquish) {
				if (addedUserCat == null || addedUserCat.typeSort < UserCat.data [i].typeSort) {
					addedUserCat = UserCat.data [i];
				}
			}
		}
		
		return addedUserCat;
	}

	/// <summary>
	/// Comma-joins every cat in the list, relinquished ones included. Returns an empty string when
	/// there are no cats.
	/// </summary>
	public string GetUserCatString ()
	{
		string value = string.Empty;
		if (UserCat == null || UserCat.data == null) {
			return value;
		}
		
		List<UserCatData> userCatList = UserCat.data;
		if (userCatList == null || userCatList.Count == 0) {
			return value;
		}
		
		for (int i = 0, n = userCatList.Count; i < n; i++) {
			if (i > 0) {
				value += CatDataSeparator;
			}
			value += userCatList [i].ConvertToString ();
		}
		return value;
	}
	
	public void SaveCatData (bool save = false)
	{
		// Orders by catNo, then typeSort, then identity, so the stored JSON groups each catNo in
		// display order.
		UserCat.data.Sort (delegate(UserCatData a, UserCatData b) {
			if (a.catNo < b.catNo) {
				return -1;
			}
			if (a.catNo > b.catNo) {
				return 1;
			}
			if (a.typeSort < b.typeSort) {
				return -1;
			}
			if (a.typeSort > b.typeSort) {
				return 1;
			}
			if (a.identity < b.identity) {
				return -1;
			}
			if (a.identity > b.identity) {
				return 1;
			}
			return 0;
		});
		
		string json = JsonUtility.ToJson (UserCat);
		SaveUserCatPrefs (json, save);
	}
	
	public void SaveUserCatPrefs (string json, bool save = false)
	{
		PlayerPrefs.SetString (CatKey, json);
		if (save) {
			PlayerPrefs.Save ();
		}
	}
	
	/// <summary>
	/// A new player starts with one cat: catNo 1, identity 0, useFlag None and typeSort 0, in the
	/// same argument order AddNewCat uses.
	/// </summary>
	public UserCat LoadUserCat ()
	{
		UserCat userCat = null;
		if (PlayerPrefs.HasKey (CatKey)) {
			string json = LoadUserCatPrefs ();
			
			userCat = JsonUtility.FromJson<UserCat> (json);
			if (userCat.data == null) {
				userCat.data = new List<UserCatData> ();
			}
			return userCat;
		}
		
		userCat = new UserCat ();
		userCat.data = new List<UserCatData> ();
		userCat.data.Add (new UserCatData (1, 0, (int)UseFlag.None, 0));

		return userCat;
	}

	public string LoadUserCatPrefs ()
	{
		return PlayerPrefs.GetString (CatKey, string.Empty);
	}
	
	//修行データの取得、セット
	public const string ContestKey = "SaveData.ContestKey";
	/// <summary>
	/// One entry per contest, with contest id n stored at index n-1.
	/// </summary>
	public List<int> contestList;
	public static string Contest {
		get { return PlayerPrefs.GetString (ContestKey, string.Empty); }
		set { PlayerPrefs.SetString (ContestKey, value); }
	}
	
	/// <summary>
	/// Each character of the stored string is one rank digit. For example, "302" gives [3, 0, 2]
	/// and an empty string gives an empty list. A non-digit character makes int.Parse throw.
	/// </summary>
	private void LoadContestData ()
	{
		contestList = new List<int> ();
		
		string str = Contest;
		for (int i = 0; i < str.Length; i++) {
			contestList.Add(int.Parse(str[i].ToString()));
		}
	}
	
	/// <summary>
	/// Caps entries above 3 in the list itself and concatenates the digits with no separator. The
	/// cap keeps each entry one character so LoadContestData can read it back digit by digit.
	/// </summary>
	private void SaveContestData ()
	{
		if (contestList != null) {
			string buf = string.Empty;
			for (int i = 0, n = contestList.Count; i < n; i++) {
				if (contestList [i] > 3) {
					contestList [i] = 3;
				}
				buf += contestList[i].ToString();
			}
			Contest = buf;
		}
	}
	
	/// <summary>
	/// id is 1-based. An id past the end of the list returns 0.
	/// </summary>
	public int GetContestRank (int id) {
		if (contestList.Count < id) {
			return 0;
		}
		return contestList [id - 1];
	}
	
	/// <summary>
	/// Pads with zeros up to id, caps rank at 3 and only ever raises the stored value. For example,
	/// [2] with SetContestRank(3, 5) becomes [2, 0, 3] and returns true. A rank not above the
	/// stored one returns false.
	/// </summary>
	public bool SetContestRank (int id, int rank)
	{
		while (contestList.Count < id) {
			contestList.Add (0);
		}
		if (rank > 3) {
			rank = 3;
		}
		if (contestList [id - 1] < rank) {
			contestList [id - 1] = rank;
			return true;
		}
		return false;
	}
	
	//実績取得データの取得、セット
	public const string AchieveSeparator = "_";
	public const string AchieveKey = "SaveData.AchieveKey";
	public List<int> achieveList;
	public static string Achieve {
		get { return PlayerPrefs.GetString (AchieveKey, string.Empty); }
		set { PlayerPrefs.SetString (AchieveKey, value); }
	}
	
	/// <summary>
	/// Tokens are underscore-separated, so a step may have several digits. Empty tokens are
	/// dropped.
	/// </summary>
	private void LoadAchieveData ()
	{
		achieveList = new List<int> ();
		
		string[] strList = Achieve.Split (AchieveSeparator.ToCharArray ());
		for (int i = 0, n = strList.Length; i < n; i++) {
			if (!string.IsNullOrEmpty(strList[i])) {
				achieveList.Add (int.Parse (strList [i].ToString ()));
			}
		}
	}
	
	private void SaveAchieveData ()
	{
		if (achieveList != null) {
			string buf = string.Empty;
			for (int i = 0, n = achieveList.Count; i < n; i++) {
				if (i > 0) {
					buf += AchieveSeparator;
				}
				buf += achieveList[i].ToString();
			}
			Achieve = buf;
		}
	}
	
	/// <summary>
	/// The enum's numeric value is used as a 1-based index. A type past the end of the list returns
	/// 0.
	/// </summary>
	public int GetAchieveStep (AchieveManager.AchieveType achieveType) {
		int type = (int)achieveType;
		if (achieveList.Count < type) {
			return 0;
		}
		return achieveList [type - 1];
	}
	
	/// <summary>
	/// Sum of every stored step.
	/// </summary>
	public int GetFinishAchieveNum () {
		int num = 0;
		for (int i = 0, n = achieveList.Count; i < n; i++) {
			num += achieveList[i];
		}
		return num;
	}
	
	/// <summary>
	/// Pads with zeros up to the type's index and only raises the step. There is no cap and no
	/// return value.
	/// </summary>
	public void SetAchieveStep (AchieveManager.AchieveType achieveType, int step) {
		int type = (int)achieveType;
		while (achieveList.Count < type) {
			achieveList.Add (0);
		}
		
		if (achieveList[type - 1] < step){
			achieveList[type - 1] = step;			
		}
	}
	
	//パズルプレイデータの取得、セット
	public const string PuzzleKey = "SaveData.PuzzleKey";
	public List<int> puzzleList;
	public static string Puzzle {
		get { return PlayerPrefs.GetString (PuzzleKey, string.Empty); }
		set { PlayerPrefs.SetString (PuzzleKey, value); }
	}
	
	/// <summary>
	/// Same one-digit-per-stage format as LoadContestData.
	/// </summary>
	private void LoadPuzzleData ()
	{
		puzzleList = new List<int> ();
		
		string str = Puzzle;
		for (int i = 0; i < str.Length; i++) {
			puzzleList.Add(int.Parse(str[i].ToString()));
		}
	}
	
	/// <summary>
	/// Same cap at 3 and digit concatenation as SaveContestData.
	/// </summary>
	private void SavePuzzleData ()
	{
		if (puzzleList != null) {
			string buf = string.Empty;
			for (int i = 0, n = puzzleList.Count; i < n; i++) {
				if (puzzleList [i] > 3) {
					puzzleList [i] = 3;
				}
				buf += puzzleList[i].ToString();
			}
			Puzzle = buf;
		}
	}
	
	public int GetPuzzleRank (int id) {
		if (puzzleList.Count < id) {
			return 0;
		}
		return puzzleList [id - 1];
	}
	
	/// <summary>
	/// Returns the highest 1-based stage with a rank above 0. For example, [3, 0, 1, 0] gives 3 and
	/// a list with no cleared stage gives 0.
	/// </summary>
	public int GetLastPuzzleStage () {
		for (int i = puzzleList.Count - 1; i >= 0; i--) {
			if (puzzleList[i] > 0) {
				return i + 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Same padding, cap at 3 and raise-only rule as SetContestRank.
	/// </summary>
	public bool SetPuzzleRank (int id, int rank)
	{
		while (puzzleList.Count < id) {
			puzzleList.Add (0);
		}
		if (rank > 3) {
			rank = 3;
		}
		if (puzzleList [id - 1] < rank) {
			puzzleList [id - 1] = rank;
			return true;
		}
		return false;
	}
	
	//パズルドロップデータの取得、セット
	public const string PuzzleDropKey = "SaveData.PuzzleDropKey";
	public const string PuzzleDropSeparator = "_";
	public List<int> puzzleDropList;
	public static string PuzzleDrop {
		get { return PlayerPrefs.GetString (PuzzleDropKey, string.Empty); }
		set { PlayerPrefs.SetString (PuzzleDropKey, value); }
	}
	
	/// <summary>
	/// Underscore-separated counts; empty tokens are dropped.
	/// </summary>
	private void LoadPuzzleDropData ()
	{
		puzzleDropList = new List<int> ();
		
		string[] strList = PuzzleDrop.Split (PuzzleDropSeparator.ToCharArray ());
		for (int i = 0, n = strList.Length; i < n; i++) {
			if (!string.IsNullOrEmpty(strList[i])) {
				puzzleDropList.Add (int.Parse (strList [i].ToString ()));
			}
		}
		
	}
	
	private void SavePuzzleDropData ()
	{
		if (puzzleDropList != null) {
			string buf = string.Empty;
			for (int i = 0, n = puzzleDropList.Count; i < n; i++) {
				if (i > 0) {
					buf += PuzzleDropSeparator;
				}
				buf += puzzleDropList[i].ToString();
			}
			PuzzleDrop = buf;
		}
	}
	
	/// <summary>
	/// The index counts only MstData.PuzzleStageDropList entries whose first flag is false. For
	/// example, a list [A first, B, C first, D] with id D gives index 1. An id that matches only
	/// entries with first set is never compared, so it returns 0. An index beyond the stored list
	/// also returns 0.
	/// </summary>
	public int GetPuzzleDrop (int id) {
		int idx = -1;
		bool found = false;
		List<MstStageDrop> mstStageDrops = MstData.PuzzleStageDropList;
		for (int i = 0, n = mstStageDrops.Count; i < n; i++) {
			if (mstStageDrops[i].first) {
				continue;
			}
			idx++;
			if (mstStageDrops[i].id == id) {
				found = true;
				break;
			}
		}
		
		if (!found) {
			return 0;
		}
		
		if (puzzleDropList.Count <= idx) {
			return 0;
		}
		
		return puzzleDropList [idx];
	}

	/// <summary>
	/// Finds the index the same way as GetPuzzleDrop, pads with zeros up to it and overwrites the
	/// count. An unknown id changes nothing.
	/// </summary>
	public void SetPuzzleDrop (int id, int count)
	{
		int idx = -1;
		bool found = false;
		List<MstStageDrop> mstStageDrops = MstData.PuzzleStageDropList;
		for (int i = 0, n = mstStageDrops.Count; i < n; i++) {
			if (mstStageDrops [i].first) {
				continue;
			}
			idx++;
			if (mstStageDrops [i].id == id) {
				found = true;
				break;
			}
		}

		if (!found) {
			return;
		}

		while (puzzleDropList.Count <= idx) {
			puzzleDropList.Add (0);
		}

		puzzleDropList [idx] = count;
	}

	/// <summary>
	/// Only the first instance becomes Instance and loads data.
	/// </summary>
	private void Awake() {
		if (Instance == null) {
			Instance = this;
		} else {
			// A later instance returns here without loading, and Instance still points at the
			// first one.
			return;
		}
		InitializeAllData ();
	}

	private void Update() {
		UpdateTimer ();
		UpdateCatTime ();
	}
	
	/// <summary>
	/// While life is below LifeMax the timer counts down; on reaching 0 it restarts at LifeAddTime
	/// and adds one life, dropping any overshoot below 0. While life is full the timer is held at
	/// LifeAddTime, so the first refill after spending a life takes a full period. Heart follows
	/// the same rule.
	/// </summary>
	private void UpdateTimer () {
		//ライフ更新
		if (life < MstData.LifeMax) {
			addLifeTimer -= Time.deltaTime;
			if (addLifeTimer <= 0) {
				addLifeTimer = MstData.LifeAddTime;
				life++;
			}
		} else {
			addLifeTimer = MstData.LifeAddTime;
		}
		
		//ハート更新
		if (heart < MstData.HeartMax) {
			addHeartTimer -= Time.deltaTime;
			if (addHeartTimer <= 0) {
				addHeartTimer = MstData.HeartAddTime;
				heart++;
			}
		} else {
			addHeartTimer = MstData.HeartAddTime;
		}
		
		//ルーレット動画タイマー更新
		if (rouletteVideoTimer > 0) {
			rouletteVideoTimer -= Time.deltaTime;
			if (rouletteVideoTimer < 0) {
				rouletteVideoTimer = 0;
			}
		}

		//ハート動画タイマー更新
		if (heartVideoTimer > 0) {
			heartVideoTimer -= Time.deltaTime;
			if (heartVideoTimer < 0) {
				heartVideoTimer = 0;
			}
		}
	}

	/// <summary>
	/// Applies the time since the last SaveAllData. For example, with addLifeTimer 100, LifeAddTime
	/// 300 and 700 seconds away, the timer goes to -600, then -300, 0 and 300, adding three lives.
	/// If life reaches LifeMax first, the loop stops with the timer at or below 0, and the next
	/// UpdateTimer resets it.
	/// </summary>
	public void InitializeTime () {
		TimeSpan t = DateTime.Now - LogoutDateTime;
		
		//ライフ
		addLifeTimer -= (float)t.TotalSeconds;
		while (addLifeTimer <= 0) {
			if (life >= MstData.LifeMax) {
				break;
			}
			
			addLifeTimer += MstData.LifeAddTime;
			life++;
		}
		
		//ハート
		addHeartTimer -= (float)t.TotalSeconds;
		while (addHeartTimer <= 0) {
			if (heart >= MstData.HeartMax) {
				break;
			}

			addHeartTimer += MstData.HeartAddTime;
			heart++;
		}
		
		//ルーレット動画タイマー
		if (rouletteVideoTimer > 0) {
			rouletteVideoTimer -= (float)t.TotalSeconds;
			if (rouletteVideoTimer < 0) {
				rouletteVideoTimer = 0;
			}
		}

		//猫タイマー
		InitializeCatTime ((float)t.TotalSeconds);

		//ハート動画タイマー
		if (heartVideoTimer > 0) {
			heartVideoTimer -= (float)t.TotalSeconds;
			if (heartVideoTimer < 0) {
				heartVideoTimer = 0;
			}
		}
	}

	/// <summary>
	/// Int data loads first because SetLanguage reads japanese and InitializeTime reads the saved
	/// timers. UserCat must be loaded before InitializeTime, because InitializeCatTime walks it.
	/// </summary>
	public void InitializeAllData () {
		LoadIntData ();
		LoadStringData ();
		
		UserBuilding = LoadUserBuilding ();
		UserCat = LoadUserCat ();
		
		LoadContestData ();
		LoadAchieveData ();
		LoadPuzzleData ();
		LoadPuzzleDropData ();
		
		SetLanguage ();

		InitializeTime ();
	}

	/// <summary>
	/// Each part only sets its PlayerPrefs value, since the building and cat savers get save false.
	/// The logout time is stamped last, and the single PlayerPrefs.Save then flushes everything
	/// together.
	/// </summary>
	public void SaveAllData () {
		SaveIntData ();
		SaveStringData ();

		SaveBuildingData ();
		SaveCatData ();
		SaveContestData ();
		SaveAchieveData ();
		SavePuzzleData ();
		SavePuzzleDropData ();
		
		//時刻の記録
		LogoutDateTime = DateTime.Now;
		
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Writes one token per IntDataEnum member in the same order, joined by "_". Bools become 1 or
	/// 0 and float timers are truncated to whole seconds. A field added here must sit at its enum
	/// position or loading will shift every later field.
	/// </summary>
	public string GetAllIntDataString() {
		string value = string.Empty;
		value += coin.ToString();
		value += "_"+diamond.ToString();
		value += "_"+padPoint.ToString();
		value += "_"+life.ToString();
		value += "_"+puzzleStar.ToString();
		value += "_"+favoriteNo.ToString();
		value += "_"+favoriteIdentity.ToString();
		value += "_"+(japanese?1:0).ToString();
		value += "_"+heart.ToString();
		value += "_"+catCapacityHouse.ToString();
		value += "_"+catCapacityStudio.ToString();
		value += "_"+(lifeNotice?1:0).ToString();
		value += "_"+(heartNotice?1:0).ToString();
		value += "_"+(couplingNotice?1:0).ToString();
		value += "_"+selectBadge.ToString();
		value += "_"+polishSpring.ToString();
		value += "_"+polishSummer.ToString();
		value += "_"+polishAutumn.ToString();
		value += "_"+polishWinter.ToString();
		value += "_"+clearContestEasy.ToString();
		value += "_"+clearContestNormal.ToString();
		value += "_"+clearContestHard.ToString();
		value += "_"+clearContestVeryHard.ToString();
		value += "_"+puzzleCross.ToString();
		value += "_"+puzzleRainbow.ToString();
		value += "_"+puzzleBomb.ToString();
		value += "_"+puzzleShuffle.ToString();
		value += "_"+puzzleHammer.ToString();
		value += "_"+puzzleColorHammer.ToString();
		value += "_"+(alwaysOpenNews?1:0).ToString();
		value += "_"+((int)rouletteVideoTimer).ToString();
		value += "_"+rouletteVideoShorter.ToString();
		value += "_"+totalLogin.ToString();
		value += "_"+itemUseTotal.ToString();
		value += "_"+puzzleClearTotal.ToString();
		value += "_"+plusContinue.ToString();
		value += "_"+puzzleGameOverTotal.ToString();
		value += "_"+((int)addLifeTimer).ToString();
		value += "_"+((int)addHeartTimer).ToString();
		value += "_"+totalCaptureCount.ToString();
		value += "_"+totlaShareCount.ToString();
		value += "_"+captureStudioCount;
		value += "_"+shareStudioRewardCount;
		value += "_"+shareAlbumRewardCount;
		value += "_"+sharePuzzleRewardCount;
		value += "_"+shareProfileRewardCount;
		value += "_"+shareContestCaptureRewardCount;
		value += "_"+shareContestResultRewardCount;
		value += "_"+convertPadPoint;
		value += "_"+convertDiamond;
		value += "_"+appRateCount;
		value += "_"+secondAppRateFlg;
		value += "_"+newestLimitedCat;
		value += "_"+heartShard;
		value += "_"+furnitureCapacityHouse;
		value += "_"+furnitureCapacityStudio;
		value += "_"+useFriendCount;
		value += "_"+((int)heartVideoTimer).ToString();
		value += "_"+mainTutorial;
		value += "_"+studioTutorial;
		value += "_"+contestTutorial;
		return value;
	}
}
