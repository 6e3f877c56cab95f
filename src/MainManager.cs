/*
 * Runs the app-wide manager that is kept across scene loads. On start it registers a new user or
 * logs in a known one with the server, and sets up analytics, sharing, notifications and sound.
 * Whenever the app pauses it posts the whole local save to the server. A save reply marked for
 * restore replaces the local buildings, cats and item strings with the server copy and sends the
 * player back to the title scene. Notification timers are cancelled on resume and rebuilt on
 * pause. Reward videos are loaded each frame until ready, and image shares run one at a time
 * through a single lazily initialised Twitter controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;
using JALNEDOR.Twitter;

/// <summary>
/// Mainとして使用するManagerです
/// 一番初めに作成されるゲームオブジェクトに
/// 付与して使用してください
/// </summary>
public class MainManager : MonoBehaviour
{
	//=========================================================
	// 変数宣言
	//=========================================================
	#region public

	public static MainManager Instance = null;	// 自分自身のインスタンス
	/// <summary>
	/// Replaced with a fresh object in every Awake; its GenerateId decides between the register
	/// path and the login path.
	/// </summary>
	public static User User { get; private set; } // ユーザーデータ全般

	[Serializable]
	public class SaveDto
	{
		public int id;
		/// <summary>
		/// Restore only acts when the server sets this to 1 and the caller of Save passed true.
		/// </summary>
		public int restore;
	}

	[Serializable]
	public class UserItemDto
	{
		public int id;
		public int user_id;

		/// <summary>
		/// These strings are copied unchanged into SaveData by Restore.
		/// </summary>
		public string int_data;
		public string string_data;
		public string puzzle;
		public string puzzle_drop;
		public string achieve;
		public string contest;
	}

	[Serializable]
	public class SaveJson : JsonBase
	{
		public SaveDto saveDto;
		public UserItemDto itemDto;

		/// <summary>
		/// Restore merges these three lists into one building list, in the order toys, furniture,
		/// interior.
		/// </summary>
		public List<UserBuildingData> toyList;
		public List<UserBuildingData> furnitureList;
		public List<UserBuildingData> interiorList;
		public List<UserCatData> catList;
	}

	#endregion

	#region private

	/// <summary>アプリ終了に関わらず確認</summary>
	bool appEnd;
	/// <summary>インスペクタで確認するための広告抽選クラス</summary>
	[SerializeField]
	AdVideo adVideo;
	/// <summary>シェアするかどうかのフラグ</summary>
	bool isShare = false;
	/// <summary>1日の秒数</summary>
	const int OneDay = 60 * 60 * 24;

	/// <summary>継続日数1つ目</summary>
	const int Day1 = 2;
	/// <summary>継続日数2つ目</summary>
	const int Day2 = 7;

	#endregion

	//=========================================================
	// ゲームが始動した直後に呼ばれます
	//=========================================================
	[RuntimeInitializeOnLoadMethod]
	public static void RuntimeInitializeOnLoadMethod()
	{
		// Runs once when the game starts. A start at build index 0 goes straight on to index 1.
		// Any other start loads index 0 first and then reloads the scene that was open.
		var activeScene = SceneManager.GetActiveScene();

		if(activeScene.buildIndex == 0)
		{
			SceneManager.LoadScene(1);
		}
		else
		{
			SceneManager.LoadScene(0);
			SceneManager.LoadScene(activeScene.buildIndex);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		//---------------------------------------------------------
		// 広告の設定
		//---------------------------------------------------------
		AppLovin.InitializeSdk();

		//---------------------------------------------------------
		// 破棄されないように設定
		// インスタンスが空なら自分自身を代入
		//---------------------------------------------------------
		DontDestroyOnLoad(this.gameObject);
		// Only the first manager is stored as Instance, yet every instance is kept alive and runs
		// the rest of Awake.
		if (Instance == null) Instance = this;

		User = new User();
		Referrer referrer = new Referrer();
		//---------------------------------------------------------
		// 初来訪
		//---------------------------------------------------------
		if(string.IsNullOrEmpty(User.GenerateId))
		{
			// For a first visit, the referrer, analytics and Twitter setup waits for the server to
			// return a generated id.
			User.Register(
				json =>
				{
					referrer.SendReferrerTypeUser(json.user.generateId);
					InitializeFirebase(json.user.generateId);
		            twitterController = new TwitterController(json.user.generateId);

		            // SetUserData ends with Save(true), so a new registration is followed at once
		            // by a server save.
		            SetUserData(json);
				},
				null
			);
		}
		//---------------------------------------------------------
		// 2回来以降
		//---------------------------------------------------------
		else 
		{
			// For a returning user, the login reply only feeds SetUserData. The setup lines below
			// run at once with the stored id and do not wait for the reply.
			User.Login	(
				json =>
				{
		            SetUserData(json);
		        },
				null
		    );
		    referrer.SendReferrerTypeUser(User.GenerateId);
		    InitializeFirebase(User.GenerateId);
		    twitterController = new TwitterController(User.GenerateId);
		    User.GenerateId = User.GenerateId;
		}

		//---------------------------------------------------------
		// ローカルプッシュ通知
		//---------------------------------------------------------
		InitNotification(true);

		//---------------------------------------------------------
		// サウンド:保存された音量とミュートを反映
		//---------------------------------------------------------
		SoundManager.Initialize(Resources.Load<SoundPool>(typeof(SoundPool).Name));
	}

	//---------------------------------------------------------
	// アプリのポーズ状態を確認する
	// 終了する場合などに、セーブなどの処理を行うため
	//---------------------------------------------------------
	void OnApplicationPause(bool pause)
	{
		//---------------------------------------------------------
		// アプリが停止したタイミング
		//---------------------------------------------------------
		if(pause)
		{
			// Local data is written first, so the server save below reads values that are already
			// stored.
			SaveData.Instance.SaveAllData();
			// Passing !appEnd means a save sent during ApplicationQuit never triggers a restore.
			// An ordinary pause allows one.
			Save(!appEnd);
			// Runs after any notifications were cleared on the last resume, so only the timers set
			// here are pending while the app is away.
			SetNotification();
		}
		//---------------------------------------------------------
		// アプリが復帰したタイミング
		//---------------------------------------------------------
		else
		{
			// Passing false cancels pending notifications without registering for them again.
			InitNotification(false);
			SaveData.Instance.InitializeTime();
		}
	}

	//---------------------------------------------------------
	// アプリが終了するとき
	//---------------------------------------------------------
	void OnApplicationQuit()
	{
		
	}

	//---------------------------------------------------------
	// アプリが終了するとき
	//---------------------------------------------------------
	public void ApplicationQuit()
	{
		appEnd = true;
		// Runs the pause path by hand, so data is saved and notifications are scheduled before the
		// app quits.
		OnApplicationPause(true);
		Application.Quit();
	}

	/// <summary>
	/// 動画データを更新
	/// </summary>
	void Update()
	{
		// Called every frame, so a video is requested again as soon as the previous one is no
		// longer loaded.
		UpdateVideo();
	}

	public static void InitializeFirebase(string userId)
	{
		// Enables collection, tags the sign-up method, ties events to this user id and logs a
		// login event.
		Action initialize = () =>
		{
			Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
			Firebase.Analytics.FirebaseAnalytics.SetUserProperty(Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod, "Google");
			Firebase.Analytics.FirebaseAnalytics.SetUserId(userId);
			Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
		};

		// If dependencies are already available, setup runs at once. Otherwise it runs after the
		// asynchronous fix, or an error is logged if they are still missing.
		var dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
		if (dependencyStatus == Firebase.DependencyStatus.Available)
		{
			initialize();
		}
		else
		{
			Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>{
				dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
				if(dependencyStatus == Firebase.DependencyStatus.Available)
				{
					initialize();
				}
				else
				{
		        	Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
		}
	}

	public static void SetUserData(UserJson json)
	{
		// A reply without a user object changes nothing and triggers no save.
		if(json == null)
			return;

		if(json.user == null)
			return;

		SaveData.PublicId = json.user.publicId;
		SaveData.FriendId = json.user.friendId;
		// Goes through the static Instance, so it needs the Awake that set it to have run.
		Instance.Save(true);
	}

	//=========================================================
	// セーブをする処理を行います
	//=========================================================
	public void Save(bool restore)
	{
		// Sends the favourite cat's number, size and stroke value. With no favourite, a
		// placeholder UserCatData(1, 0, 0, 0) is sent instead.
		var catData = SaveData.Instance.GetUserCatData(SaveData.Instance.favoriteNo, SaveData.Instance.favoriteIdentity);
		if(catData == null)
			catData = new UserCatData(1, 0, 0, 0);
		// Arguments after the two callbacks alternate key and value. The same SaveData.Achieve
		// string goes out under both the achieve key and the badge_all key.
		new JsonController<SaveJson>(
			Url.Save("Save"),
			sj => { SaveSuccess(sj, restore); },
			null,
			Post.GenerateId, 		User.GenerateId,
			Post.AppVer,			Post.AppVerCode.ToString(),
			Post.UserName, 			SaveData.Instance.userName,
			Post.IntData,			SaveData.Instance.GetAllIntDataString(),
			Post.StringData,		SaveData.Instance.GetAllStringDataString(),
			Post.Achieve,			SaveData.Achieve,
			Post.Coin,				SaveData.Instance.coin,
			Post.Diamond,			SaveData.Instance.diamond,
			Post.PadPoint,			SaveData.Instance.padPoint,
			Post.PuzzleStar,		SaveData.Instance.puzzleStar,
			Post.MainTutorial,		SaveData.Instance.mainTutorial,
			Post.StudioTutorial,	SaveData.Instance.studioTutorial,
			Post.ContestTutorial,	SaveData.Instance.contestTutorial,
			Post.CatNo,				catData.catNo,
			Post.CatSize,			catData.size,
			Post.CatExp,			catData.stroke,
			Post.BadgeAll, 			SaveData.Achieve,
			Post.BadgeSelect, 		SaveData.Instance.selectBadge,
			Post.Comment, 			SaveData.Instance.comment,
			Post.Toy, 				SaveData.Instance.GetUserBuildingString(BuildingCategory.Toy),
			Post.Furniture, 		SaveData.Instance.GetUserBuildingString(BuildingCategory.Furniture),
			Post.Interior, 			SaveData.Instance.GetUserBuildingString(BuildingCategory.Interior),
			Post.Cat, 				SaveData.Instance.GetUserCatString(),
			Post.Puzzle,			SaveData.Puzzle,
			Post.PuzzleDrop,		SaveData.PuzzleDrop,
			Post.Contest,			SaveData.Contest,
			Post.TotalLogin,		SaveData.Instance.totalLogin,
			Post.TotalCatLevel,		SaveData.GetCatTotalCharmLevel()
		);
	}

	//=========================================================
	// セーブが成功したら呼ばれる 
	// 復旧が有効なら復旧処理
	//=========================================================
	void SaveSuccess(SaveJson sj, bool restore)
	{
		if(sj == null)
			return;

		if(sj.saveDto == null)
			return;

		// Both conditions must hold: the server asks for a restore, and the caller allowed one.
		if(sj.saveDto.restore == 1 && restore)
		{
			Restore(sj);
		}
	}

	//=========================================================
	// サーバーから復旧させる
	//=========================================================
	public void Restore(SaveJson sj)
	{
		if(sj == null)
			return;

		if(sj.saveDto == null)
			return;

		//---------------------------------------------------------
		// 前処理:初期化
		//---------------------------------------------------------
		var uBuilding = SaveData.Instance.UserBuilding.data;
		var uCat = SaveData.Instance.UserCat.data;

		// The local lists are emptied first, so the result holds only server entries.
		uBuilding.Clear();
		uCat.Clear();

		//---------------------------------------------------------
		// 建物リストへの格納
		//---------------------------------------------------------
		if(sj.toyList != null)
			uBuilding.AddRange(sj.toyList);

		if(sj.furnitureList != null)
			uBuilding.AddRange(sj.furnitureList);

		if(sj.interiorList != null)
			uBuilding.AddRange(sj.interiorList);

		// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
		// For example, with nulls at indices 1 and 2, index 2 is removed first and index 1 still
		// points to the right entry.
		for(int i = uBuilding.Count - 1; i >= 0; i --)
		{
			if(uBuilding[i] == null)
				uBuilding.RemoveAt(i);
		}

		//---------------------------------------------------------
		// 猫リストへの格納
		//---------------------------------------------------------
		if(sj.catList != null)
			uCat.AddRange(sj.catList);

		for(int i = uCat.Count - 1; i >= 0; i --)
		{
			if(uCat[i] == null)
				uCat.RemoveAt(i);
		}

		//---------------------------------------------------------
		// 後処理
		//---------------------------------------------------------
		SaveData.Instance.SaveAllData();

		// These assignments come after SaveAllData. A missing itemDto leaves the local item
		// strings as they were.
		if(sj.itemDto != null)
		{
			SaveData.IntData = sj.itemDto.int_data;
			SaveData.StringData = sj.itemDto.string_data;
			SaveData.Achieve = sj.itemDto.achieve;
			SaveData.Puzzle = sj.itemDto.puzzle;				// パズル
			SaveData.PuzzleDrop = sj.itemDto.puzzle_drop;		// パズル戻しステージ
			SaveData.Contest = sj.itemDto.contest;				// 猫コンテスト
		}

		// Tells the server the restore was applied. The reply is ignored.
		new JsonController<JsonBase>(
			Url.Save("Restore"),
			r => {  },
			null,
			Post.GenerateId, 		User.GenerateId,
			Post.AppVer,			Post.AppVerCode.ToString()
		);

		// Reloads data from storage, then moves to Title unless the active scene is already
		// AssetLoad or Title.
		SaveData.Instance.InitializeAllData();
		var name = SceneManager.GetActiveScene().name;
		if(name != "AssetLoad" && name != "Title")
			SceneChange.FadeInOut("Title", true);
	}

	/// <summary>
	/// 動画を獲得
	/// </summary>
	void UpdateVideo()
	{
		if(adVideo == null )
			return;
		
		// Nothing is requested while a video is marked as loaded.
		if(adVideo.load)
			return;

		adVideo.LoadAd();
	}

	/// <summary>
	/// 動画広告を再生する
	/// </summary>
	public void ShowVideo(Action adRewardAction)
	{
		// When the ad completes, the caller's action runs once and is then cleared, and
		// RewardAction runs after it.
		adVideo.ShowAd(() => 
		{ 
			if(adRewardAction != null)
			{
				adRewardAction();
				adRewardAction = null;
			}
			RewardAction(); 
		});
	}

	/// <summary>
	/// 広告の準備ができているか
	/// </summary>
	public bool VideoReadey()
	{
		if(adVideo == null)
			return false;

		// False when no ad component is assigned in the inspector.
		return adVideo.adReady;
	}

	//=========================================================
	// 動画広告を見た後に行われる報酬処理
	//=========================================================
	void RewardAction()
	{
	}

	//---------------------------------------------------------
	// Twitter:シェア
	//---------------------------------------------------------
	public TwitterController twitterController { get; private set; }
	/// <summary>
	/// ツイッターシェア
	/// </summary>
	public void TweetImage(string text, byte[] imageBytes, Action success, Action failure)
	{
		// The isShare flag blocks a second share until the current one reports back. Every
		// completion path below sets it back to false.
		if(isShare || twitterController == null)
			return;
		isShare = true;

		// 実行
		Action tweet = () => { 
			twitterController.TweetImage(
				text,
				imageBytes,
			    (result, www) => {
			        // Only a successful post raises the share counter before calling success.
			        if(result) {
			        	SaveData.Instance.totlaShareCount ++;
			            if(success != null) success();
			        }
			        else if(!result && failure != null) failure();
			        isShare = false;
			    }
			);
		};

		// The controller is initialised on first use. If initialisation ends without IsInitialize,
		// or fails outright, failure is called and the flag is released.
		if(twitterController.IsInitialize)
		    tweet();
		else
		    twitterController.Initialize(
		        controller => {
		            if(controller.IsInitialize)
		                tweet();
		            else
		            { 
		            	if(failure != null) failure();
		            	isShare = false;
		            }
		        },
		        controller => {
		        	if(failure != null) failure();
		        	isShare = false;
		        }
		    );
	}

	public void SendShareHst(int placeIndex, int dailyCount, int addPoint, bool reward)
	{
		// With no reward, 0 points are logged. Otherwise the balance before the gain is also sent,
		// for example padPoint 50 and addPoint 10 gives 40.
		if(!reward) addPoint = 0;
		BuyManager.SendHst(1008, placeIndex, dailyCount, 2, addPoint, SaveData.Instance.padPoint - addPoint, 0, 0, 0);
	}

	//---------------------------------------------------------
	// Local Notification:設定
	//---------------------------------------------------------
	void InitNotification(bool start)
	{
		// Registration happens only at start. Both start and resume cancel every pending
		// notification.
		if(start) LocalNotification.RegisterForNotifications();
		LocalNotification.CancelAllLocalNotifications();
	}
	void SetNotification()
	{
		// Title and messages come from localization keys; only the first is used as the title of
		// every notification.
		var title = Localization.GetText("n1");
		var lifeMes = Localization.GetText("n2");
		var heartMes = Localization.GetText("n3");
		var couplingMes = Localization.GetText("n4");
		var secondMes = Localization.GetText("n5");
		var thirdMes = Localization.GetText("n6");

		//---------------------------------------------------------
		// 1つ目のタイマーを見る
		//---------------------------------------------------------
		var life = 0;
		// The delay is the current life timer plus 300 for each further missing life. For example,
		// with a maximum of 5, a life of 2 and a timer of 120, the delay is 120 + 2 * 300 = 720.
		if(MstData.LifeMax > SaveData.Instance.life)
			life = (int)SaveData.Instance.addLifeTimer + (MstData.LifeMax - SaveData.Instance.life - 1) * 300;
		
		//---------------------------------------------------------
		// 2つ目のタイマーを見る
		//---------------------------------------------------------
		var heart = 0;
		// Same rule with 1200 per heart. With a maximum of 3, a heart of 1 and a timer of 100, the
		// delay is 100 + 1 * 1200 = 1300.
		if(MstData.HeartMax > SaveData.Instance.heart)
			heart = (int)SaveData.Instance.addHeartTimer + (MstData.HeartMax - SaveData.Instance.heart - 1) * 1200;

		//---------------------------------------------------------
		// 3つ目のタイマーを見る
		//---------------------------------------------------------
		var coupling = 0d;
		var couplings = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);
		// The fusion timer is used only when exactly two fusion entries exist, and then only the
		// first one's wait counts.
		if(couplings != null && couplings.Count == 2)
			coupling = couplings[0].wait;


		//---------------------------------------------------------
		// タイマーを設定する
		//---------------------------------------------------------
		if(life > 0 && SaveData.Instance.lifeNotice)
			LocalNotification.SetNotificationAndroid(1, title, lifeMes, string.Empty, string.Empty, life, true);

		//---------------------------------------------------------
		// タイマーを設定する
		//---------------------------------------------------------
		if(heart > 0 && SaveData.Instance.heartNotice)
			LocalNotification.SetNotificationAndroid(2, title, heartMes, string.Empty, string.Empty, heart, true);

		//---------------------------------------------------------
		// タイマーを設定する
		//---------------------------------------------------------
		if(coupling > 0 && SaveData.Instance.couplingNotice)
			LocalNotification.SetNotificationAndroid(3, title, couplingMes, string.Empty, string.Empty, (int)coupling, true);
		
		// These two reminders are always set, at 2 days (172800 seconds) and 7 days (604800
		// seconds), with no setting to turn them off.
		LocalNotification.SetNotificationAndroid(4, title, secondMes, string.Empty, string.Empty, Day1 * OneDay, true);
		LocalNotification.SetNotificationAndroid(5, title, thirdMes, string.Empty, string.Empty, Day2 * OneDay, true);
	}
}
