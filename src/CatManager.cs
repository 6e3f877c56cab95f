/*
 * Runs one on-screen cat as a MonoBehaviour. It picks a motion from the catMotion table, which is
 * indexed by MotionType, and cycles that motion's sprite frames on a timer. Each frame it runs a
 * per-motion delegate that moves the cat or waits out the motion, then switches to the motion's
 * next type. Sprites come from per-cat sprite atlases fetched by the nested SpriteLoader, which
 * caches the last atlas and falls back to a Resources sprite. Update has separate paths for
 * visitor, icon, caught and free-roaming cats, and touch handlers choose between petting reactions
 * and pick-up. A furniture branch reparents the cat onto furniture for timed care animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

using Asset;
using GlobalData;

//	猫クラス
public class CatManager : MonoBehaviour
{
	public SpriteRenderer catSprite;         //猫スプライト
	public SpriteRenderer heartSprite;       //ハートスプライト
	public SpriteRenderer fukidasiSprite;    //吹き出し
	public SpriteRenderer feelingSprite;     //猫の気持ち

	/// <summary>
	/// Passed to SpriteLoader as the asset bundle version for every atlas request.
	/// </summary>
	public const int AssetBundleVersion = 1;
	public const float DefaultScale = 1f;
	/// <summary>
	/// Initialize multiplies the scene scale by this when userCat.size is nonzero; for example, a
	/// scene scale of 1.2 becomes 0.9.
	/// </summary>
	public const float BabyScale = 0.75f;

	/// <summary>
	/// For icon cats SetDefaultScale resizes this collider. UpdateCityStroke turns it off while the
	/// cat is on furniture or something is being dragged.
	/// </summary>
	public BoxCollider boxCollider;          //当たり判定
	/// <summary>
	/// Converts touch positions in SetCatchPosition, and is the source camera in
	/// GetWorldPosFromTargetCamera.
	/// </summary>
	public Camera camera;
	
	[SerializeField]
	GameObject catScale = null;
	/// <summary>
	/// Falls back to this component's own GameObject when nothing is assigned. SetDefaultScale
	/// applies the cat's scale to whatever object this returns.
	/// </summary>
	public GameObject CatScale
	{
		get
		{
			if(catScale == null)
			{
				catScale = base.gameObject;
			}
			return catScale;
		}
	}

	public bool iconFlag;					//アイコン表示か
	public bool moveIconFlag;			//アイコン表示でゴロゴロするか
	/// <summary>
	/// Update saves the position before movement and restores it afterwards, so motions play in
	/// place. UpdateMotionTime also skips the furniture check while this is set.
	/// </summary>
	public bool posStopFlag;			//位置が変わる行動は行わない
	public bool animationFlag;       //アニメーションをするか

	/// <summary>
	/// In animation mode SetDirection flips the sign of this object's x scale, and Update copies
	/// that facing onto animationNormalObject.
	/// </summary>
	public GameObject animationScaleObject;       //アニメーションの拡縮用(アイコン表示時)
	public GameObject animationNormalObject;			//アニメーション用(アイコン表示時)

	//なで値
	public int strokeLoveNum = 10000;
	//食事値
	public int eatLoveNum = 500;
	public const int StrokeTiredNum = 500; // だるそうにする数
	public int thisStrokeNum;	// 今回のなでなで実行数
	public int thisEatNum;		// 今回の食事実行数

	public bool loveMax;						// 必ずなでられる

	// GC 回避のため色を事前生成しておく
	protected static Color alphaHalf = new Color(1, 1, 1, 0.5f);

	/// <summary>
	/// Builds the name from ImageName, the cat number and a fixed frame suffix; for example, cat 3
	/// gives "chara_3_1".
	/// </summary>
	public static string GetImageNameNGUI(int catNo)
	{
		return ImageName + catNo + "_" + 1;
	}

	///	モーション情報
	[Serializable]
	public class Motion
	{
		public string motionName;				//	モーション名
        /// <summary>
        /// Seconds each frame stays on screen before UpdateMotion moves to the next entry of
        /// spriteNameList.
        /// </summary>
        public float changeTime;				//	スプライト変化の時間
		/// <summary>
		/// Seconds before UpdateMotionTime switches to nextMotionType. The care entries set to -1
		/// use update delegates that never call UpdateMotionTime, so they end through furniture
		/// code instead.
		/// </summary>
		public float motionTime;				//	モーションをし続ける時間
		/// <summary>
		/// When true, SetMoveAction adds a random extra of up to half the base time.
		/// </summary>
		public bool motionTimeRandom;		//	モーションをし続ける時間をランダムにしていくか
		/// <summary>
		/// When true, frames wrap back to the first one. When false, UpdateMotion holds the last
		/// frame until the motion changes.
		/// </summary>
		public bool loop;								//	モーションをループしていくか
		/// <summary>
		/// RandomType makes UpdateMotionTime choose a random motion or a furniture animation
		/// instead of a fixed successor.
		/// </summary>
		public MotionType nextMotionType;		//	次のモーションタイプ
		/// <summary>
		/// Suffixes appended to ImageName plus the cat number to form a sprite name inside the
		/// cat's atlas.
		/// </summary>
		public List<string> spriteNameList;	//	スプライト名
		/// <summary>
		/// Assigned by SetMoveAction on every motion change and called once per frame by
		/// UpdateMove. While it is null, the motion's timer does not advance.
		/// </summary>
		public Action MoveAction;						//	追加タイマー
		public Animator animator;
	}
	
	/// <summary>
	/// Prefix shared by atlas names ("chara_" plus the cat number) and the sprite names inside
	/// them.
	/// </summary>
	public const string ImageName = "chara_";	//	アトラス名と頭文字部分
	
	/// <summary>
	/// Entries are read by (int)motionType, so their order must match the MotionType enum exactly:
	/// 39 entries, Stroke at 0 through Scratch at 38. This is an instance field, so each cat owns
	/// its own list and the MoveAction delegates stored here are bound to that cat.
	/// </summary>
	protected List<Motion> catMotion = new List<Motion>()		//	モーション
	{
		new Motion(){ motionName = "なでなで", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "食べる", changeTime = 0.25f, motionTime = 2.5f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_8", "_9" } },
		new Motion(){ motionName = "起きる", changeTime = 0.5f, motionTime = 0.5f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_12" } },
		new Motion(){ motionName = "お腹なでなで", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "水飲み", changeTime = 0.25f, motionTime = 2.5f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_25", "_26" } },
		new Motion(){ motionName = "お散歩", changeTime = 0.25f, motionTime = 2f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_23", "_24" } },
		new Motion(){ motionName = "怒る", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_21" } },
		new Motion(){ motionName = "タッチされた場所へ歩く", changeTime = 0.5f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroke, spriteNameList = new List<string>(){ "_2", "_3" } },
		new Motion(){ motionName = "タッチされた場所へ走る", changeTime = 0.125f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroke, spriteNameList = new List<string>(){ "_6", "_7" } },
		new Motion(){ motionName = "おもちゃを見てる", changeTime = 0.5f, motionTime = 2f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.SeeToy, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "おもちゃを追いかける", changeTime = 0.125f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroll, spriteNameList = new List<string>(){ "_6", "_7" } },
		new Motion(){ motionName = "ハードルを飛び越える", changeTime = 0.125f, motionTime = 9999f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_7", "_6" } },
		new Motion(){ motionName = "満腹怒り", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.FatNone, spriteNameList = new List<string>(){ "_21" } },
		new Motion(){ motionName = "満腹立ち", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.FatWalk, spriteNameList = new List<string>(){ "_14" } },
		new Motion(){ motionName = "満腹歩き", changeTime = 0.2f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.FatNone, spriteNameList = new List<string>(){ "_2", "_3" } },
		new Motion(){ motionName = "滑車回す", changeTime = 0.05f, motionTime = 4f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_17", "_18" } },
		new Motion(){ motionName = "目がまわる", changeTime = 1f, motionTime = 2f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_18" } },
		new Motion(){ motionName = "家に戻る", changeTime = 1f, motionTime = 9f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_10" } },
		new Motion(){ motionName = "滑り台を滑る", changeTime = 4f, motionTime = 4f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_24" } },
		new Motion(){ motionName = "ブランコ", changeTime = 1f, motionTime = 4.4f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_24" } },
		new Motion(){ motionName = "薬", changeTime = 2f, motionTime = 2f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.Stroke, spriteNameList = new List<string>(){ "_18" } },
		new Motion(){ motionName = "お世話(エサ皿)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_8", "_9" } },
		new Motion(){ motionName = "お世話(スタンドおもちゃ)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_17", "_18" } },
		new Motion(){ motionName = "お世話(キャットタワー)-止まる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_13", "_14" } },
		new Motion(){ motionName = "お世話(キャットタワー)-上る", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_16" } },
		new Motion(){ motionName = "お世話(キャットタワー)-降りる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_15" } },
		new Motion(){ motionName = "お世話(猫ベッド)", changeTime = 0.75f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_10", "_11" } },
		new Motion(){ motionName = "お世話(爪とぎ)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_25", "_26" } },
		new Motion(){ motionName = "お世話(風呂)1", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_23", "_24" } },
		new Motion(){ motionName = "お世話(風呂)2", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "お世話完了", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "魅力アップなで", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_4", "_5" } },
		new Motion(){ motionName = "掴まれとる", changeTime = 1f, motionTime = 0f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_22" } },
		new Motion(){ motionName = "立ち姿", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.RandomType, spriteNameList = new List<string>(){ "_1" } },
		new Motion(){ motionName = "きょろきょろ", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_2" } },
		new Motion(){ motionName = "歩く", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_2", "_3" } },
		new Motion(){ motionName = "走る", changeTime = 0.125f, motionTime = 1f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_6", "_7" } },
		new Motion(){ motionName = "眠る", changeTime = 0.75f, motionTime = 9f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.WakeUp, spriteNameList = new List<string>(){ "_10", "_11" } },
		new Motion(){ motionName = "かきかき", changeTime = 0.2f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string>(){ "_23", "_24" } },
	};
	public List<Motion> CatMotion { get { return catMotion; }	}	//	モーション
	public MotionType motionType = MotionType.None;					//	現在のモーション
	/// <summary>
	/// Index into the current motion's spriteNameList. Init resets it only when the motion type
	/// actually changes.
	/// </summary>
	public int spriteIndex;								//	スプライトを切り替えるindex
	/// <summary>
	/// Duration of the current motion, computed in SetMoveAction from the table value plus any
	/// random extra.
	/// </summary>
	public float motionTime;							//	現在のモーションの長さ
	/// <summary>
	/// Init resets this to 0. UpdateMove advances it only while the motion has a MoveAction.
	/// </summary>
	public float motionTimer;							//	モーション時間
	/// <summary>
	/// Shared scratch timer: look, eat and bed count it up, while tower and bath count it down.
	/// Init does not reset it, so the tower and bath code set it explicitly.
	/// </summary>
	public float motionDeltaTimer;				//	追加タイマー
	/// <summary>
	/// motionTimer as it was before this frame's increment. UpdateWalkRun uses it to shorten the
	/// final step.
	/// </summary>
	public float prevMotionTimer;         //	前回のモーション時間
	/// <summary>
	/// Time spent on the current frame. UpdateMotion pins it at changeTime to freeze a non-looping
	/// motion.
	/// </summary>
	public float changeTimer;							//	スプライト変化時間
	/// <summary>
	/// Local units per second, applied by UpdateWalkRun.
	/// </summary>
	public Vector3 velocity;                                                                        //	速さ
	public int effectId;                  //  エフェクトのID

	[SerializeField]
	float sceneScale = 1f;				// シーンごとの猫のスケール
	public float Scale = 1f;				// 猫のスケール
	/// <summary>
	/// Unlike writing Scale directly, assigning this property calls SetDefaultScale straight away,
	/// so the transform and the wall margin update at once.
	/// </summary>
	public float scale{
		get{
			return this.Scale;
		}
		set{
			this.Scale = value;
			this.SetDefaultScale();
		}
	}

	public bool catchFlag;								//つかむかどうか
	/// <summary>
	/// SetMoveAction clears this and re-enables the collider and sprite once the motion is neither
	/// Sleep nor WakeUp.
	/// </summary>
	public bool bedSleepFlag;							//猫ハウスに入っている場合
	public bool toyFlag;									//おもちゃとかは専用に使用
	public bool toySeeFlag;								//おもちゃを見ていたら
	public bool hurdleFlag;								//ハードルを行っている最中か
	public bool drinkWaterFlag;						//水が水飲みをしたか
	public bool wheelFlag;								//回し車を行っている最中か
	public bool fatFlag;									//太ったかどうか
	public int fatCount;									//今回太る回数
	public bool slideFlag;								//滑り台を行っている最中か
	public bool swingFlag;								//ブランコを行っている最中か

    public float dangleJumpTimer;           // ブランコ中に飛び降りるかのタイマー

	public UserCatData userCat;	//	ユーザ猫データ
	public float catPosZ;	//	位置Z
	/// <summary>
	/// Copy of catDefaultScaleX that HeartTweenStart uses to place the heart above the cat.
	/// </summary>
	float catScaleX; // 猫スプライトのスケールX
	/// <summary>
	/// Pixel width of the cat sprite's rect, captured the first time SetDefaultScale runs with a
	/// sprite present.
	/// </summary>
	float catDefaultScaleX; // おおもとの猫スプライトのスケールX
	/// <summary>
	/// Scratch vectors reused by many methods to avoid allocations. Each use overwrites them, so
	/// their value never carries meaning between calls.
	/// </summary>
	Vector3 pos;	// 位置保存用
	Vector3 scl;	// 拡大縮小保存用
	public bool furnitureAnimationFlag; // 家具アニメを行っているか

	/// <summary>
	/// Created once in SetInfo. Until then ChangeSprite does nothing.
	/// </summary>
	SpriteLoader _spriteLoader = null;
	/// <summary>
	/// Snapshot of FriendWindow.IsVisit taken in SetInfo. When set, stroking stops before
	/// SetStrokeAction and eating skips the counter.
	/// </summary>
	protected bool visitMode; // 訪問モード

	/// <summary>
	/// Captured at the start of each non-visitor Update and restored at the end when posStopFlag is
	/// set.
	/// </summary>
	protected Vector3 beforePos;	// 前回の位置
	[SerializeField]
	protected bool tileCheckFlag = true;	// 家具の配置でソーティングオーダーを計算するか
	/// <summary>
	/// UpdateMotion advances frames only while this is true. Init sets it on every motion change.
	/// </summary>
	bool animeFlag = true;	// スプライトアニメーションをするか

	/// <summary>
	/// Ratio for the random extra time; for example, a base of 2 s becomes a value between 2 and 3
	/// s.
	/// </summary>
	const float RandomMotionTimeRatio = 0.5f;
	const float MaxSpeedX = 25f;
	const float MaxSpeedY = 25f;
	/// <summary>
	/// Used both as the random range and as an added offset in SetRandomVelocity, so a nonzero axis
	/// ends up between 25 and 50 in magnitude before the multiplier.
	/// </summary>
	const float MinSpeedX = 25f;
	const float MinSpeedY = 25f;
	/// <summary>
	/// Local distance beyond which a touch makes the cat run (TouchRun) instead of walk.
	/// </summary>
	protected const float DistanceRun = 300f;
	const float MaxRunVelocity = 450f;
	const float FatWaklSpeed = 50f;
	/// <summary>
	/// UpdateLook flips the cat this many times per motion, once every motionTime / 4.
	/// </summary>
	const float LookNum = 4f;
	public const float DepthMax = 100f;

	Touch touch;

	/// <summary>
	/// CheckCollisionWall clamps x to between -WallX and WallX minus catScaleHalf, so only the
	/// right edge allows for the cat's width.
	/// </summary>
	public float WallX = 225f;
	public float WallT = 120f;
	public float WallB = -300f;
	/// <summary>
	/// Half of the scaled sprite width; for example, a 200-pixel sprite at scale 0.75 gives 75.
	/// </summary>
	public float catScaleHalf;
	/// <summary>
	/// When true, CheckCollisionWall leaves the position unclamped.
	/// </summary>
	public bool nonWall;
	/// <summary>
	/// Vertical bounds used in place of WallT and WallB while MainTutorial.IsTutorial is set.
	/// </summary>
	public float TutorialWallT = 120f;
	public float TutorialWallB = -300f;

	/// <summary>
	/// Seconds the finger has been held on the cat, advanced by TouchEventStationary.
	/// </summary>
	protected float count;
	/// <summary>
	/// A hold of at least 0.5 s turns a touch into a pick-up.
	/// </summary>
	protected const float CatchLimit = 0.5f;
	/// <summary>
	/// Set by TouchEventDown and cleared by TouchEventUp. While set, SetTouchVelocity ignores new
	/// targets and the hold timer runs.
	/// </summary>
	public bool touchDownFlag;
	/// <summary>
	/// Cats checked by CheckCatchAll. The list can include this cat itself.
	/// </summary>
	public List<CatManager> catManagerList;

	/// <summary>
	/// Percent chance of anger: Random.Range(0, 100) yields 0–99, so values 0–9 (10 of 100) trigger
	/// it.
	/// </summary>
	const int angryRate = 10;

	/// <summary>
	/// スプライトローダ
	/// </summary>
	public class SpriteLoader : JALNEDOR.AssetBundle.IAssetBundleLoadEvent
	{
		/// <summary>
		/// Keeps the base URL, bundle version and target renderer. Bundle paths are formed as the
		/// URL plus the atlas name.
		/// </summary>
		public SpriteLoader(string url, int version, SpriteRenderer spriteRenderer)
		{
			this.Url = url;
			this.Version = version;
			this.SpriteRenderer = spriteRenderer;
		}

		public SpriteRenderer SpriteRenderer { get; private set; }
		public string Url { get; private set; }
		public int Version { get; private set; }
		public string SpriteName { get; private set; }
		public UnityEngine.U2D.SpriteAtlas spriteAtlas { get; private set; }
		public string SpriteAtlasName { get; private set; }

		/// <summary>
		/// If the cached atlas is already the one for this cat number, the sprite is assigned
		/// immediately. Otherwise a bundle load is started with this object as the callback, and
		/// the sprite appears later in CommonResult. SpriteName is stored first, so the callback
		/// applies whichever name was requested last.
		/// </summary>
		public void Load(string spriteName, int catNo)
		{
			this.SpriteName = spriteName;

			// The cache check compares the loaded atlas asset's name with "chara_" plus the cat
			// number.
			if(spriteAtlas == null || spriteAtlas.name != CatManager.ImageName + catNo.ToString())
			{
				this.SpriteAtlasName = CatManager.ImageName + catNo.ToString();
				JALNEDOR.AssetBundle.AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(
					this,
					this.Url + this.SpriteAtlasName,
					this.Version
				);
			}
			else
			{
				this.SpriteRenderer.sprite = this.spriteAtlas.GetSprite(this.SpriteName);
			}
		}

		//	開始
		public void OnStart(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader)
		{
		}

		//	停止
		public void OnStop(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader)
		{
		}

		//	ロード中
		public void OnLoading(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
		{
		}

		//	成功時
		public void OnSuccess(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader)
		{
			this.CommonResult(assetBundleLoader);
		}

		//	失敗時
		public void OnFailure(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader, string error)
		{
			this.CommonResult(assetBundleLoader);
		}

		/// <summary>
		/// Success and failure share this path. A missing loader, bundle, renderer or atlas asset
		/// leads to the fallback sprite at errorPath.
		/// </summary>
		void CommonResult(JALNEDOR.AssetBundle.AssetBundleLoader assetBundleLoader)
		{
			Sprite _sprite = null;
			string errorPath = "Sprite/Utility/empty";

			if(assetBundleLoader == null || assetBundleLoader.AssetBundle == null || this.SpriteRenderer == null)
			{
				_sprite = Resources.Load<Sprite>(errorPath);
			}
			else
			{
				// Storing the atlas here caches it for later Load calls. If LoadAsset returns
				// null, the field becomes null, so the next Load requests the bundle again.
				spriteAtlas = assetBundleLoader.AssetBundle.LoadAsset<UnityEngine.U2D.SpriteAtlas>(this.SpriteAtlasName);
				if(spriteAtlas == null)
				{
					_sprite = Resources.Load<Sprite>(errorPath);
				}
				else
				{
					_sprite = spriteAtlas.GetSprite(this.SpriteName);
				}
			}

			// Checked again because the fallback branch also runs when the renderer is missing.
			if(this.SpriteRenderer != null) this.SpriteRenderer.sprite = _sprite;
		}
	}

	/// <summary>
	/// Combines prefix, cat number and frame suffix; for example, cat 7 eating on spriteIndex 1
	/// gives "chara_7" + "_9". Needs userCat to be set and motionType to be below Max.
	/// </summary>
	public string SpriteName
	{
		get
		{
			return ImageName + userCat.catNo + catMotion[(int)motionType].spriteNameList[spriteIndex];
		}
	}

	/// <summary>
	/// Values up to Scratch must line up one-to-one with catMotion. Max marks the end of the real
	/// motions and RandomType appears only as a nextMotionType marker; neither has a table entry.
	/// </summary>
	public enum MotionType
	{
		Stroke,					//なで
		Eat,						//食事
		WakeUp,					//起きる
		StrokeStomach,	//お腹なで
		DrinkWater,			//水飲み
		Stroll,					//おもちゃを追いかける
		Angry,					//怒る
		TouchWalk,			//タッチされた場所へ歩く
		TouchRun,				//タッチされた場所へ走る
		SeeToy,					//おもちゃを見てる
		ChaseToy,				//おもちゃを追いかける
		Hurdle,					//ハードルで遊ぶ
		FatAngry,				//満腹立ち上がって怒る
		FatNone,				//満腹立つ
		FatWalk,				//満腹の歩き
		Wheel,					//回し車で遊ぶ
		GiveUp,					//回して目がまわる
		House,					//猫ベッド
		Slide,					//滑り台で遊ぶ
		Swing,					//ブランコで遊ぶ
		Medicine,				//薬
		//お世話
		FoodDish,				//エサ皿
		Toy,						//スタンドおもちゃ
		Tower_Stop,			//キャットタワー
		Tower_Up,
		Tower_Down,
		Care1,
		Care5,
		Care6_1,
		Care6_2,
		//お世話おわり
		FinishFurniture,//アニメーション終了
		CharmStroke,		//魅力アップなで
		Catch,					//猫タッチ
		None,						//なし
		Look,						//きょろきょろ
		Walk,						//あるく
		Run,						//はしる
		Sleep,					//ねる
		Scratch,				//爪とぎ
		Max,            //最大
		RandomType,     //ランダムのタイプ
	}

	/// <summary>
	/// Stores the data, then sets the scale; for example, sceneScale 1 with a nonzero size gives
	/// 0.75. SetInfo runs only on the first call, while InitOnEnable runs on every call.
	/// </summary>
	public void Initialize(UserCatData userCat)
	{
		this.userCat = userCat;

		scale = sceneScale * (userCat.size == 0 ? 1f : BabyScale);

		SetInfo();
		this.InitOnEnable();
	}

	//	初期情報の設定（intialize的な）
	bool _initialize = false;
	/// <summary>
	/// The _initialize guard makes everything below run once per instance. The loader has to exist
	/// before ChangeAtlas or ChangeMotion, otherwise their ChangeSprite calls do nothing.
	/// </summary>
	void SetInfo()
	{
		if (_initialize)
		{
			return;
		}
		else
		{
			_initialize = true;
		}

		_spriteLoader = new CatManager.SpriteLoader(SaveData.AssetBundle, CatManager.AssetBundleVersion, catSprite);
		_spriteLoader.Load(SpriteName, userCat.catNo);
		visitMode = FriendWindow.IsVisit;

		// Hides the visitor name label on cats not used as visitors.
		if (!visitorFlag)
		{
			this.DeleteVisitor();
		}

		// Icon cats stop here and skip the random motion, wall clamp and star setup.
		if (iconFlag == true)
		{
			return;
		}

		ChangeAtlas(userCat.catNo, userCat.identity);

		// Starts a random idle motion only for cats that are neither moving icons nor playing a
		// furniture animation.
		if (!moveIconFlag && !furnitureAnimationFlag)
		{
			SetDefaultScale();

			motionType = MotionType.None;
			ChangeMotionRandom();
		}

		CheckCollisionWall();

		InitCityStroke();
	}

	/// <summary>
	/// Icon cats reload their sprite. Non-moving icons then start the None motion in animation mode
	/// or a random motion otherwise. Free cats are released to None or FatNone by InitStationary.
	/// The z position is recorded last in every case.
	/// </summary>
	void InitOnEnable()
	{
		if (iconFlag == true)
		{
			ChangeAtlas(userCat.catNo, userCat.identity);
			if (!moveIconFlag)
			{
				SetDefaultScale();

				if (animationFlag)
				{
					ChangeMotion(MotionType.None);
				}
				else
				{
					ChangeMotionRandom();
				}
			}
		}
		else if (!moveIconFlag)
		{
			InitStationary();
		}

		SetDefaultPosZ();
	}

	/// <summary>
	/// catPosZ is later doubled by SetCatchPosition for a held cat.
	/// </summary>
	void SetDefaultPosZ()
	{
		catPosZ = base.gameObject.transform.localPosition.z;
	}

	/// <summary>
	/// The default width is read once from the sprite rect; for example, width 200 and scale 0.75
	/// give catScaleHalf 75.
	/// </summary>
	public void SetDefaultScale()
	{
		if (catDefaultScaleX == 0f && catSprite.sprite != null)
		{
			catDefaultScaleX = catSprite.sprite.rect.width;
		}

		catScaleX = catDefaultScaleX;
		scl = Vector3.one * scale;
		CatScale.transform.localScale = scl;
		catScaleHalf = catDefaultScaleX * scale * 0.5f;

		// For icons the collider gets width / scale on x and y and 0 on z; for example, 200 / 0.75
		// ≈ 266.7.
		if (boxCollider != null && iconFlag == true)
		{
			scl = Vector3.one * (catDefaultScaleX / scale);
			scl.z = 0;
			boxCollider.size = scl;
		}
	}

	/// <summary>
	/// Restarts the motion timer. Frames restart only when differentMotion is true, so re-entering
	/// the same motion keeps its frame cycle. The order matters: the frame is loaded before
	/// SetMoveAction recomputes motionTime and the delegate.
	/// </summary>
	void Init(bool differentMotion)
	{
		motionTimer = 0;

		animeFlag = true;

		if (differentMotion)
		{
			spriteIndex = 0;
			changeTimer = 0;
		}

		ChangeSprite();

		SetMoveAction();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update()
	{
		// Visitor cats are pinned at local (15, 210, 100), face unflipped, hide the OK sprite, and
		// update only the star and heart.
		if (visitorFlag)
		{
			this.transform.SetLocalPosition(15f, 210f, 100f);
			this.SetReverce(false);
			cityStrokeOkSprite.gameObject.SetActive(false);
			UpdateCityStroke();
			return;
		}
		else
		{
			// In animation mode, copies only the sign of animationScaleObject's x scale onto
			// animationNormalObject, with unit size.
			if(
				this.animationFlag &&
				this.animationNormalObject != null &&
				this.animationScaleObject != null
			)
			{
				scl = Vector3.one;
				//	x が　0 未満なら左向きなので..
				if(this.animationScaleObject.transform.localScale.x < 0f)
				{
					scl.x = -scl.x;
				}
				this.animationNormalObject.transform.localScale = scl;
			}
		}

		// Snapshot restored later when posStopFlag is set.
		beforePos = this.transform.localPosition;

        //アイコン表示か
		if (iconFlag == true)
		{
			// Icons only cycle frames: no movement, touch follow or wall clamp.
			UpdateMotion();
			return;
		}

		//割と下部に入れてたけどアイコン表示猫ちゃんも実行したく
		UpdateCityStroke();

		//つかんでいるとき
		if (catchFlag == true)
		{
			// A held cat follows the touch, loses any rotation and re-sorts, then skips the normal
			// motion steps.
			UpdateCatch();
			this.transform.localEulerAngles = Vector3.zero;
			CatTileCheck();
			return;
		}


		// UpdateMove may move the cat or switch motions. Frame cycling is skipped when an Animator
		// drives the cat. The posStopFlag restore runs after movement so it cancels that frame's
		// move. Sorting and the wall clamp come last.
		UpdateMove();

		UpdateHeart();

		if(this.animationFlag == false)
		{
			UpdateMotion();
		}
		if(this.posStopFlag == true)
		{
			this.transform.localPosition = beforePos;
		}

		SetSortingOrder();
		
		// On furniture the local position is relative to the furniture, so the room walls do not
		// apply.
		if(!this.furnitureAnimationFlag)
		{
			CheckCollisionWall();
		}
	}

	/// <summary>
	/// Uses the tile-based sort normally. While on furniture with tile checking off, it copies the
	/// furniture's sorting order.
	/// </summary>
	protected virtual void SetSortingOrder()
	{
		if(tileCheckFlag)
		{
			/*	家具の配置を利用してソーティングオーダーの計算をする	*/
			CatTileCheck();
		}
		else if(this.furnitureAnimationFlag)
		{
			//	家具動きにあったら直接当ててしまう
			this.catSprite.sortingOrder = this.animationFurniture.stationaryMove.furnitureSortingOrder;
		}
	}

	/// <summary>
	/// Hands the cat's object, sprite and catch state to StationaryMove.TileCheck, leaving the
	/// other arguments null or false.
	/// </summary>
	protected void CatTileCheck()
	{
		StationaryMove.TileCheck(
			this.gameObject,
			null,
			catSprite,
			null,
			null,
			catchFlag,
			false,
			false
		);
	}

	/// <summary>
	/// モーションの更新
	/// </summary>
	protected void UpdateMotion()
	{
		// changeTimer accumulates until it reaches changeTime, then the next frame shows. For
		// example, Eat switches between _8 and _9 every 0.25 s. For a non-looping motion the last
		// frame is held and changeTimer is pinned at changeTime, so the outer check stays false
		// until Init resets it for a different motion.
		int index = (int)motionType;
		if (animeFlag == true)
		{
			if (changeTimer < catMotion[index].changeTime)
			{
				changeTimer += Time.deltaTime;
				if (changeTimer >= catMotion[index].changeTime)
				{
					spriteIndex++;
					changeTimer = 0;
					if (spriteIndex >= catMotion[index].spriteNameList.Count)
					{
						if (catMotion[index].loop == true)
						{
							spriteIndex = 0;
						}
						else
						{
							spriteIndex = catMotion[index].spriteNameList.Count - 1;
							changeTimer = catMotion[index].changeTime;
						}
					}
					ChangeSprite();
				}
			}
		}
	}

	/// <summary>
	/// Re-initialises the current motion without restarting frames, which recomputes motionTime and
	/// the delegate.
	/// </summary>
	public void ChangeMotion()
	{
		this.Init(false);
	}

	/// <summary>
	/// モーションの変更
	/// </summary>
	public void ChangeMotion(MotionType motionType)
	{
		// Computed before assignment so Init knows whether to restart the frames.
		bool differentMotion = (this.motionType != motionType);

		CheckSound(motionType);
		this.motionType = motionType;
		Init(differentMotion);
		// Runs after Init so overrides see the new motionType and timers.
		ChangeAnimator();
	}
	
	/// <summary>
	/// アニメーターのモーション切り替え
	/// </summary>
	protected virtual void ChangeAnimator()
	{

	}

	/// <summary>
	/// モーション変更時のサウンドチェック
	/// </summary>
	void CheckSound(MotionType motionType)
	{
		if (motionType == MotionType.WakeUp)
		{
			SoundManager.PlaySe("WakeUp");
		}
	}

	/// <summary>
	/// アトラスの変更
	/// </summary>
	public void ChangeAtlas(int catNo, int identityNo)
	{
		// Sets the cat number and identity on userCat and reloads the current frame. SpriteName
		// uses only catNo.
		userCat.catNo = catNo;
		userCat.identity = identityNo;
		ChangeSprite();
	}

	/// <summary>
	/// なで,食事値の変更
	/// </summary>
	public void ChangeInfo(int strokeNum, int eatNum, int needStrokeNum, int needEatNum)
	{
	}

	/// <summary>
	/// ケージ猫の変更
	/// </summary>
	public bool ChangeCatCage()
	{
		// Falls back to cat 1, identity 0 when no cats are in use. Otherwise it picks one at
		// random. SetCat is called without reloading because ChangeAtlas below reloads anyway.
		// Returns whether any cat was found.
		int catNo = 1;
		int identityNo = 0;

		scale = 1f;

		List<UserCatData> userCatList = SaveData.Instance.GetUserCatDataFromUseFlag(UseFlag.Use);
		if (userCatList.Count > 0)
		{
			int random = UnityEngine.Random.Range(0, userCatList.Count);
			SetCat(userCatList[random], false);

			catNo = userCat.catNo;
			identityNo = userCat.identity;
		}

		ChangeAtlas(catNo, identityNo);

		return (userCatList.Count > 0);
	}

	public static bool CheckCageCat(int cageNo, int catNo, int identityNo)
	{
		// Scans the in-use cats for a matching number and identity, skipping null entries. cageNo
		// is not consulted.
		List<UserCatData> userCatList = SaveData.Instance.GetUserCatDataFromUseFlag(UseFlag.Use);
		for (int i = 0, count = userCatList.Count; i < count; ++i)
		{
			if (userCatList[i] == null)
			{
				continue;
			}
			if ((userCatList[i].catNo == catNo) && (userCatList[i].identity == identityNo))
			{
				return true;
			}
		}

		return false;
	}

	//ケージ用

	//	アトラスの変更
	public void SetCat(UserCatData item, bool change)
	{
		// Assigning scale also reapplies the default scale through the property setter. Only when
		// change is true is the sprite reloaded.
		userCat = item;

		scale = 1f;

		if (change == true)
		{
			ChangeAtlas(userCat.catNo, userCat.identity);
			SetDefaultScale();
		}
	}

	//	アトラスの変更
	public void ChangeSprite()
	{
		// Does nothing until SetInfo has created the loader.
		if(this._spriteLoader == null) return;

		this._spriteLoader.Load(SpriteName, userCat.catNo);
	}
	
	/// <summary>
	/// モーションをランダムに変更
	/// </summary>
	public virtual void ChangeMotionRandom()
	{
		// The integer Random.Range excludes its upper bound, so this picks one of the six idle
		// motions from None to Scratch.
		ChangeMotion((MotionType)UnityEngine.Random.Range((int)MotionType.None, (int)MotionType.Max));
	}

	public void ChangeMotionNext()
	{
		// Steps through the enum in order, for example Run to Sleep. Past Scratch it wraps to
		// None, or to FatNone for a fat cat.
		int nextMotion = (int)motionType + 1;
		if (nextMotion >= (int)MotionType.Max)
		{
			if (fatFlag == false)
			{
				nextMotion = (int)MotionType.None;
			}
			else
			{
				nextMotion = (int)MotionType.FatNone;
			}
		}
		ChangeMotion((MotionType)nextMotion);
	}

    /// <summary>
	/// モーションの行動更新更新
	/// </summary>
	protected void UpdateMove()
    {
		// Motions whose delegate is null never advance motionTimer, so they do not time out on
		// their own.
		int index = (int)motionType;
		if (catMotion[index].MoveAction != null)
		{
			prevMotionTimer = motionTimer;
			//モーション時間加算
			motionTimer += Time.deltaTime;

			catMotion[index].MoveAction();
		}
	}

	/// <summary>
	/// モーションの行動更新
	/// </summary>
	public void SetMoveAction()
	{
		int index = (int)motionType;
		// For example, Sleep's 9 s becomes between 9 and 13.5 s when randomised.
		motionTime = catMotion[index].motionTime;
		if (catMotion[index].motionTimeRandom == true)
		{
			motionTime += UnityEngine.Random.Range(0, motionTime * RandomMotionTimeRatio);
		}

		toyFlag = (motionType == MotionType.Stroll);
		toySeeFlag = (motionType == MotionType.SeeToy || motionType == MotionType.ChaseToy);
		drinkWaterFlag = (motionType == MotionType.DrinkWater);
		// Leaving the bed for any motion other than Sleep or WakeUp shows the cat again and makes
		// it touchable.
		if (bedSleepFlag && motionType != MotionType.Sleep && motionType != MotionType.WakeUp)
		{
			bedSleepFlag = false;
			boxCollider.enabled = true;
			catSprite.enabled = true;
		}
		// Timed motions just wait for UpdateMotionTime. Stroke also starts the heart. Walk and Run
		// pick a random velocity at 1x or 4x. Touch and chase motions keep whatever velocity was
		// set before the change. Furniture motions get their own updaters. The DrinkWater branch
		// assigns nothing, and Catch and CharmStroke reach the default.
		switch (motionType)
		{
			case MotionType.WakeUp:
			case MotionType.Stroll:
			case MotionType.Angry:
			case MotionType.SeeToy:
			case MotionType.Hurdle:
			case MotionType.FatAngry:
			case MotionType.FatNone:
			case MotionType.Wheel:
			case MotionType.GiveUp:
			case MotionType.Slide:
			case MotionType.Swing:
			case MotionType.Medicine:
			case MotionType.FinishFurniture:
			case MotionType.None:
			case MotionType.Sleep:
			case MotionType.Scratch:
				catMotion[index].MoveAction = UpdateMotionTime;
				break;

			case MotionType.Stroke:
			case MotionType.StrokeStomach:
				HeartTweenStart();
				catMotion[index].MoveAction = UpdateMotionTime;
				break;

			case MotionType.Eat:
				catMotion[index].MoveAction = UpdateEat;
				break;

			case MotionType.DrinkWater:
				break;

			case MotionType.Look:
				catMotion[index].MoveAction = UpdateLook;
				break;

			case MotionType.Walk:
				catMotion[index].MoveAction = UpdateWalkRun;
				SetRandomVelocity(1f);
				break;
			case MotionType.FatWalk:
				catMotion[index].MoveAction = UpdateWalkRun;
				// SetVelocityBed calls ChangeMotion(Sleep) from inside this ChangeMotion, so a
				// FatWalk request ends with the cat sleeping and no longer fat.
				SetVelocityBed();
				break;
			case MotionType.Run:
				catMotion[index].MoveAction = UpdateWalkRun;
				SetRandomVelocity(4f);
				break;

			case MotionType.TouchWalk:
			case MotionType.TouchRun:
			case MotionType.ChaseToy:
				catMotion[index].MoveAction = UpdateWalkRun;
				break;

            case MotionType.House:
				catMotion[index].MoveAction = UpdateBedSleep;
                break;

			case MotionType.Care1:
				catMotion[index].MoveAction = UpdateCare1;
				break;
			case MotionType.Toy:
				catMotion[index].MoveAction = UpdateToy;
				break;
			case MotionType.FoodDish:
				catMotion[index].MoveAction = UpdateFoodDish;
				break;
			case MotionType.Tower_Stop:
			case MotionType.Tower_Up:
			case MotionType.Tower_Down:
				catMotion[index].MoveAction = UpdateTower;
				break;
			case MotionType.Care5:
				catMotion[index].MoveAction = UpdateCare5;
				break;
			case MotionType.Care6_1:
			case MotionType.Care6_2:
				catMotion[index].MoveAction = UpdateCare6;
				break;

			default:
				catMotion[index].MoveAction = null;
				break;
		}
	}

    void SetRandomVelocity(float multiple)
    {
		// Example: rolls of x = -10 and y = 7 become -35 and 32. For Run (x4) at scale 0.75 that
		// gives (-105, 96). An axis that rolls exactly 0 stays 0.
		velocity = new Vector3(UnityEngine.Random.Range(-MinSpeedX, MinSpeedX), UnityEngine.Random.Range(-MinSpeedY, MinSpeedY), 0);
		if (velocity.x > 0)
		{
			velocity.x += MinSpeedX;
		}
		else if (velocity.x < 0)
		{
			velocity.x -= MinSpeedX;
		}
		if (velocity.y > 0)
		{
			velocity.y += MinSpeedY;
		}
		else if (velocity.y < 0)
		{
			velocity.y -= MinSpeedY;
		}
		velocity *= multiple * scale;
		SetDirection(velocity.x);
	}

	/// <summary>
	/// マップ操作用にタッチ場所を自分で入力
	/// </summary>
	public virtual void SetTouchVelocity(Vector3 touchPos, bool checkLoveMax = false)
	{
		// Visitors ignore touch targets.
		if (visitorFlag)
		{
			return;
		}
		if (touchDownFlag == true)
		{
			return;
		}
		// Converts the world touch point to local space by moving the cat there, reading
		// localPosition, then putting the cat back. The original z is kept so the move stays in
		// the plane.
		Vector3 firstPos = base.gameObject.transform.localPosition;
		base.gameObject.transform.position = touchPos;
		touchPos = base.gameObject.transform.localPosition;
		touchPos.z = firstPos.z;
		base.gameObject.transform.localPosition = firstPos;

		MotionType touchMotion;
		float distance = Vector3.Distance(touchPos, firstPos);
		pos = touchPos - firstPos;
		if (distance > DistanceRun)
		{
			touchMotion = MotionType.TouchRun;
		}
		else
		{
			touchMotion = MotionType.TouchWalk;
		}
		// Dividing by the motion time makes the cat arrive as the motion ends. For example, an
		// offset of 450 along x exceeds 300, so the cat runs at 300 per second for 1.5 s. Touch
		// motions are not randomised, so motionTime stays 1.5.
		velocity = pos / catMotion[(int)touchMotion].motionTime;

		SetDirection(velocity.x);
		ChangeMotion(touchMotion);
	}

    /// <summary>
    /// Puts the cat to sleep and clears its fat state and count.
    /// </summary>
    public void SetVelocityBed()
    {
		ChangeMotion(MotionType.Sleep);
		fatFlag = false;
		fatCount = 0;
    }

	//向き変更
    public void SetDirection(float velX)
    {
		// Animation mode stores facing in the sign of animationScaleObject's x scale, negative
		// when velX > 0. Sprite mode passes velX > 0 to SetReverce. A zero velocity takes the
		// non-negative branch.
		if (animationFlag)
		{
			if(animationScaleObject != null)
			{
				scl = animationScaleObject.transform.localScale;
				if (velX > 0)
				{
					scl.x = -Mathf.Abs(scl.x);
				}
				else
				{
					scl.x = Mathf.Abs(scl.x);
				}
				animationScaleObject.transform.localScale = scl;
			}
		}
		else
		{
			SetReverce(velX > 0);
		}
    }

	/// <summary>
	/// モーションを更新
	/// </summary>
	void UpdateMotionTime()
	{
		int index = (int)motionType;
		// When time is up, RandomType picks a random motion. Without posStopFlag, a furniture
		// animation may claim the cat first and the random pick is skipped. Any other type is
		// entered directly, so Stroke, Angry and others return through None.
		if (motionTimer >= motionTime)
		{
			if (catMotion[index].nextMotionType == MotionType.RandomType)
			{
				if (posStopFlag)
				{
					ChangeMotionRandom();
				}
				else if(!this.CheckFurnitureAniimation())
				{
					ChangeMotionRandom();
				}
			}
			else
			{
				ChangeMotion(catMotion[index].nextMotionType);
			}
		}
	}

    /// <summary>
	/// きょろきょろの更新
	/// </summary>
	void UpdateLook()
	{
		// For example, with motionTime 2.4 the cat flips every 0.6 s.
		motionDeltaTimer += Time.deltaTime;
		if (motionDeltaTimer >= motionTime / LookNum)
		{
			SetReverce();
			motionDeltaTimer = 0;
		}

		UpdateMotionTime();
	}

    /// <summary>
	/// 歩き、走りの更新
	/// </summary>
	void UpdateWalkRun()
	{
		pos = base.gameObject.transform.localPosition;

		float deltaTime = Time.deltaTime;
		// The final step uses only the remaining time. For example, at motionTime 1.5 with
		// prevMotionTimer 1.49, the step is 0.01 s, so the total distance is exactly velocity ×
		// motionTime.
		if (motionTimer >= motionTime)
		{
			deltaTime = motionTime - prevMotionTimer;
		}

		pos += velocity * deltaTime;
		base.gameObject.transform.localPosition = pos;

		// Called after moving, so TouchWalk and TouchRun switch to Stroke in the same frame the
		// target is reached.
		UpdateMotionTime();
	}

	/// <summary>
	/// 食事の音の更新
	/// </summary>
	void UpdateEat()
	{
		motionDeltaTimer += Time.deltaTime;

		// Plays a chewing sound every 0.6 s while eating.
		if (motionDeltaTimer >= 0.6f)
		{
			SoundManager.PlaySe("EatFood");
			motionDeltaTimer = 0;
		}
		UpdateMotionTime();
	}

	void UpdateBedSleep()
	{
		motionDeltaTimer += Time.deltaTime;
		// Keeps the House motion on a plain timer; its 9 s is not randomised.
		UpdateMotionTime();
    }

	/// <summary>
	/// つかみ状態の更新
	/// </summary>
	protected void UpdateCatch()
	{
		pos = Vector3.zero;
		bool touchFlag = false;
		// Reads only the first touch. When no finger is down, the cat is released.
		if (Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			pos = touch.position;
			touchFlag = true;
		}
		if (touchFlag == true)
		{
			SetCatchPosition(pos);
		}
		else
		{
			InitStationary();
		}

		CheckCollisionWall();
	}

	protected virtual void SetCatchPosition(Vector3 touchPos)
	{
		// Maps screen to world through camera, then into the parent's local space, and sets z to
		// twice catPosZ.
		Vector3 firstPos = camera.ScreenToWorldPoint(touchPos);
		firstPos = this.transform.parent.InverseTransformPoint(firstPos);
		base.gameObject.transform.localPosition = firstPos;
		touchPos = base.gameObject.transform.localPosition;
		touchPos.z = catPosZ * 2f;
		base.gameObject.transform.localPosition = touchPos;
	}

	/// <summary>
	/// 壁の当たり判定の更新
	/// </summary>
	public void CheckCollisionWall()
	{
		// Example: WallX 225 with catScaleHalf 75 limits x to between -225 and 150. y is limited
		// to between -300 and 120, or the tutorial bounds.
		if (nonWall == true) return;

		pos = base.gameObject.transform.localPosition;
		if (pos.x <= -WallX)
		{
			pos.x = -WallX;
		}
		else if(pos.x >= WallX - catScaleHalf)
		{
			pos.x = WallX - catScaleHalf;
		}

		if (MainTutorial.IsTutorial)
		{
			if (pos.y <= TutorialWallB)
			{
				pos.y = TutorialWallB;
			}
			else if (pos.y >= TutorialWallT)
			{
				pos.y = TutorialWallT;
			}
		}
		else
		{
			if (pos.y <= WallB)
			{
				pos.y = WallB;
			}
			else if (pos.y >= WallT)
			{
				pos.y = WallT;
			}
		}

		base.gameObject.transform.localPosition = pos;
	}

    /// <summary>
    /// つかみ処理
    /// </summary>
    protected virtual void TouchEventStationary()
    {
        // The hold timer resets while already caught, jumping a hurdle, not touched, or on
        // furniture. Otherwise each call adds a frame's delta, and 0.5 s of continuous hold
        // triggers pick-up.
        if (catchFlag == true || hurdleFlag == true)
		{
			count = 0;
		}
		else if (touchDownFlag == false || furnitureAnimationFlag)
		{
			count = 0;
		}
		else
		{
			count += Time.deltaTime;
			if (count >= CatchLimit)
			{
				SetStationary();
			}
		}
	}

    /// <summary>
    /// つかみにする
    /// </summary>
    protected virtual void SetStationary()
	{
		// Icons cannot be picked up and play no sound.
		count = 0;

		if(iconFlag == true)
		{
			return;
		}
		else
		{
			catchFlag = true;
			ChangeMotion(MotionType.Catch);
		}
		SoundManager.PlaySe("AnimalCatch");
	}

	/// <summary>
	/// つかみ解除
	/// </summary>
	protected virtual void InitStationary()
	{
		// The release sound plays only if the cat was actually held. Off furniture, the cat
		// returns to None or, when fat, FatNone. Icons are left untouched.
		count = 0;
		if (iconFlag == false)
		{
			if (catchFlag == true)
			{
				SoundManager.PlaySe("AnimalRelease");
			}
			catchFlag = false;
			if (!furnitureAnimationFlag)
			{
				if (fatFlag == false)
				{
					ChangeMotion(MotionType.None);
				}
				else
				{
					ChangeMotion(MotionType.FatNone);
				}
			}
		}
	}

	//	猫が優先度高ければタッチ可能に変更
	protected void CancelStationary(bool forceStroke = false)
	{
		// Resets the hold timer and, for non-icon cats, runs the petting reaction.
		count = 0;

		if(iconFlag == false)
		{
			SetStroke(forceStroke);
		}
	}

	void OnDisable()
	{
		// Releases the cat so it does not come back stuck in the caught state.
		InitStationary();
	}

	//	置かれてるものがタッチされた時
	protected virtual void TouchEventDown()
	{
		//なで中は何もしない
		if (CheckStroke() == true)
		{
			return;
		}
		CancelStationary();

		touchDownFlag = true;
	}

	/// <summary>
	/// タッチ移動時
	/// </summary>
	protected virtual void TouchEventMove()
	{
		//つかみか他の猫がつかんでいるかなでている時は何もしない
		if (catchFlag == true || CheckCatchAll() == true || CheckStroke() == true)
		{
			return;
		}
	}

	/// <summary>
	/// タッチ終わった時
	/// </summary>
	protected virtual void TouchEventUp()
	{
		// During a stroke-like motion this returns before releasing the cat or clearing
		// touchDownFlag.
		if (CheckStroke() == true)
		{
			return;
		}

		InitStationary();

		touchDownFlag = false;
	}

	/// <summary>
	/// つかんでいるかどうかの検知
	/// </summary>
	/// <returns>true = 他の猫がつかんでいる false = つかんでいない</returns>
	public bool CheckCatchAll()
	{
		// Returns true if any active cat in the list, this one included, is being held. Inactive
		// cats are skipped.
		if (catManagerList == null)
		{
			return false;
		}
		for (int i = 0; i < catManagerList.Count; i++)
		{
			if (catManagerList[i].gameObject.activeInHierarchy == true && catManagerList[i].catchFlag == true)
			{
				return true;
			}
		}
		return false;
	}

	private void SetStroke(bool forceStroke = false)
	{
		// Resets tint and catch first, then reacts by priority: a sleeping cat wakes; a fat cat or
		// one eating or drinking gets angry and cries; a cat already being stroked does nothing;
		// visit mode stops here. Anything else goes to SetStrokeAction.
		catchFlag = false;
		catSprite.color = Color.white;

		//すわってる場合は起きる
		if (motionType == MotionType.Sleep)
		{
			ChangeMotion(MotionType.WakeUp);
			return;
		}

		//太ってる時なでた場合
		if (motionType == MotionType.FatNone || motionType == MotionType.FatWalk)
		{
			ChangeMotion(MotionType.FatAngry);
			SoundManager.PlaySe("Cry");
			return;
		}
		//たべてる場合
		if (motionType == MotionType.Eat)
		{
			//太っていない場合
			if (fatFlag == false)
			{
				ChangeMotion(MotionType.Angry);
			}
			else
			{
				//太っている場合
				ChangeMotion(MotionType.FatAngry);
			}
			SoundManager.PlaySe("Cry");
			return;
		}
		if (motionType == MotionType.DrinkWater)
		{
			//太っていない場合
			if (fatFlag == false)
			{
				ChangeMotion(MotionType.Angry);
			}
			else
			{
				//太っている場合
				ChangeMotion(MotionType.FatAngry);
			}
			SoundManager.PlaySe("Cry");
			return;
		}

		if (motionType != MotionType.Stroke)
		{
            //	ゲストハウス関連は何の更新も行わないので終了
			if(visitMode == true)
			{
				return;
			}
			SetStrokeAction(forceStroke);
		}
	}

	/// <summary>
	/// 経験値を増やしていくか　も
	/// </summary>
	protected virtual void SetStrokeAction(bool forceStroke = false)
	{
		// The stroke sound plays even when the cat is on furniture, before that case returns.
		SoundManager.PlaySe("Stroke");

		if (furnitureAnimationFlag)
		{
			return;
		}
		//lovestokeNumMaxなら
		if (forceStroke)
		{
			ChangeMotion(MotionType.Stroke);
			SoundManager.PlaySe("StrokeCry");
		}
		else if (UnityEngine.Random.Range(0, 100) < angryRate)
		{
			//怒る
			ChangeMotion(MotionType.Angry);
			SoundManager.PlaySe("StrokeAngry");
		}
		else
		{
			ChangeMotion(MotionType.Stroke);
			SoundManager.PlaySe("StrokeCry");
		}
	}
	
	/// <summary>
	/// なで中か
	/// </summary>
	/// <returns></returns>
	protected bool CheckStroke()
	{
		// True for motions during which touch input is ignored.
		if (motionType == MotionType.Stroke ||
			motionType == MotionType.StrokeStomach ||
			motionType == MotionType.Angry ||
			motionType == MotionType.WakeUp ||
			motionType == MotionType.Hurdle ||
			motionType == MotionType.Wheel ||
			motionType == MotionType.Slide ||
			motionType == MotionType.Swing ||
			(motionType == MotionType.FatAngry)
			)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 一回さわったらいつもよりなでなで、食事、眠る、水が呼ばないやつ
	/// </summary>
	/// <returns></returns>
	public bool CheckDoubleTouchCome()
	{
		// True only when the cat is free: not busy with any listed motion and not on furniture.
		// CheckEat, CheckSleep and CheckFurnitureAniimation require it.
		if (motionType == MotionType.Stroke || 
			motionType == MotionType.StrokeStomach || 
			motionType == MotionType.Angry || 
			motionType == MotionType.WakeUp ||
			motionType == MotionType.Sleep ||
			motionType == MotionType.Eat ||
			motionType == MotionType.DrinkWater ||
			motionType == MotionType.Hurdle ||
			motionType == MotionType.Wheel ||
			(motionType == MotionType.FatNone) ||
			(motionType == MotionType.FatAngry) ||
			(motionType == MotionType.FatWalk) ||
			(motionType == MotionType.GiveUp) ||
			(motionType == MotionType.House) ||
			(motionType == MotionType.Slide) ||
			(motionType == MotionType.Swing) ||
			(furnitureAnimationFlag)
			)
		{
			return false;
		}
		return true;
	}

    #region ハートアクション
	/// <summary>
	/// Prevents a new heart tween from starting while one is still running.
	/// </summary>
	bool heartFlag;
	float heartTimer;

	/// <summary>
	/// Alpha starts at 1.2 and drops by 0.5 over HeartTime, reaching 0.7 at 0.8 s; then
	/// HeartTweenEnd sets it to 0.
	/// </summary>
	const float HeartAlphaInit = 1.2f;
	const float HeartAlphaMinus = 0.5f;

    float heartAlpha;
	const float HeartTime = 0.8f;
	const float HeartMoveY = 20f;
	const float CatOffset = 30f;

	/// <summary>
	/// Places the heart at x 0 and y catScaleX/2 + 30 (130 for a 200-wide sprite), then tweens it
	/// 20 units up over 0.8 s with easeOutBack.
	/// </summary>
	void HeartTweenStart()
	{
		if (heartFlag)
		{
			return;
		}
	
		if(this.heartSprite == null)
		{
			return;
		}

		heartFlag = true;
		heartTimer = 0;

		this.heartSprite.color = Color.white;

		pos.x = 0;
		pos.y = catScaleX/2 + CatOffset;
		pos.z = this.heartSprite.gameObject.transform.localPosition.z;
		this.heartSprite.gameObject.transform.localPosition = pos;

		iTween.MoveTo(this.heartSprite.gameObject, iTween.Hash("y", this.heartSprite.gameObject.transform.localPosition.y + HeartMoveY,
																													 "time", HeartTime,
																													 "easeType", iTween.EaseType.easeOutBack,
																													 "oncomplete", "HeartTweenEnd",
																													 "oncompletetarget", gameObject,
																													 "islocal", true)
																													 );
	}

	/// <summary>
	/// iTween calls this by name through oncomplete on this GameObject, so renaming it breaks the
	/// callback.
	/// </summary>
	void HeartTweenEnd()
	{
		heartFlag = false;
		this.heartSprite.color = new Color(1, 1, 1, 0);
	}

	//	ハートのアップデート
	void UpdateHeart()
	{
		if (heartFlag)
		{
			heartTimer += Time.deltaTime;
			// For example, at 0.4 s the alpha is 1.2 − 0.25 = 0.95.
			heartAlpha = HeartAlphaInit - ((heartTimer / HeartTime) * HeartAlphaMinus);
			this.heartSprite.color = new Color(1, 1, 1, heartAlpha);
		}
	}
	#endregion

	#region ごはんアクション

	/// <summary>
	/// With a value of 0, the roll in CheckEat never succeeds, so eating is never chosen there.
	/// </summary>
	const int EatPercentage = 0;

	/// <summary>
	/// 食事をするかどうか
	/// </summary>
	/// <returns></returns>
	bool CheckEat()
	{
		// Only a free cat can start eating. A successful roll starts Eat and increments the shared
		// EatNum unless in visit or animation mode.
		if (CheckDoubleTouchCome() == false)
		{
			return false;
		}
		if (UnityEngine.Random.Range(0, 100) < EatPercentage)
		{
			ChangeMotion(MotionType.Eat);

			if (visitMode == true)
			{
				return true;
			}

			//アニメーションしてなければ
			if (animationFlag == false)
			{
				EatNum++;

				Debug.Log("猫ちゃんの食事総数" + EatNum);
			}

			return true;
		}
		return false;
	}
	#endregion

	/// <summary>
	/// 矩形の当たり判定
	/// </summary>
	bool CheckCollisionRect(Vector3 pos1, Vector2 scl1, Vector3 pos2, Vector2 scl2)
	{
		// Boxes are given by centre and size. Edges that touch count as overlap because the checks
		// use strict comparisons; for example, centres 0 and 10 with widths 10 give 5 < 5, which
		// is false, so they collide.
		if (pos1.x + scl1.x / 2f < pos2.x - scl2.x / 2f)
		{
			return false;
		}
		else if (pos1.x - scl1.x / 2f > pos2.x + scl2.x / 2f)
		{
			return false;
		}
		if (pos1.y + scl1.y / 2f < pos2.y - scl2.y / 2f)
		{
			return false;
		}
		else if (pos1.y - scl1.y / 2f > pos2.y + scl2.y / 2f)
		{
			return false;
		}
		return true;
	}

	#region ベッド、ハウス

	const int SleepPercentage = 50;
	const int SleepDisplacePosXMin = 10;
	const int SleepDisplacePosYMin = 10;
	const int SleepDisplacePosXMax = 30;
	const int SleepDisplacePosYMax = 30;
	const float bedOutDisplacePosX = 100f;
	const float bedOutDisplacePosY = -30f;

    /// <summary>
	/// じっと座っているのをすることがあるかどうか
	/// </summary>
	/// <returns></returns>
	bool CheckSleep()
	{
		if (CheckDoubleTouchCome() == false || CheckStroke() == true)
		{
			return false;
		}

		return false;
	}

	/// <summary>
	/// 位置を変える
	/// </summary>
	public void SetItemPos(Vector3 movePos)
	{
		// Shifts the cat by the offset in its parent's space.
		base.gameObject.transform.localPosition += movePos;
	}

	/// <summary>
	/// 左右の反転
	/// </summary>
	public void SetReverce()
	{
		// Toggles facing by negating the sprite's x scale.
		scl = catSprite.transform.localScale;
		scl.x = -scl.x;
		catSprite.transform.localScale = scl;
	}

	/// <summary>
	/// 左右の反転(YESの場合は左向き)
	/// </summary>
	public void SetReverce(bool reverce)
	{
		scl = catSprite.transform.localScale;
		// true stores a negative x scale, false a positive one, whatever the previous sign.
		scl.x = reverce ? -Mathf.Abs(scl.x) : Mathf.Abs(scl.x);

		this.catSprite.transform.localScale = scl;
	}

	/// <summary>
	/// 左右が反転しているか
	/// </summary>
	public bool GetReverce()
	{
		return this.catSprite.transform.localScale.x < 0;
	}

	/// <summary>
	/// 家具のリストに追加
	/// </summary>
	/// <param name="furniture"></param>
	public void AddFurnitureList(FurnitureManager furniture)
	{
		// Avoids duplicates. CheckFurnitureAniimation goes through this list in order.
		if (!this.hitFurnitureList.Contains(furniture))
		{
			this.hitFurnitureList.Add(furniture);
		}
	}

	/// <summary>
	/// 家具のリストから削除
	/// </summary>
	/// <param name="furniture"></param>
	public void RemoveFurnitureList(FurnitureManager furniture)
	{
		if (this.hitFurnitureList.Contains(furniture))
		{
			this.hitFurnitureList.Remove(furniture);
		}
	}
	#endregion

	#region 家具退化
	/// <summary>
	/// Furniture the cat currently overlaps, kept up to date by AddFurnitureList and
	/// RemoveFurnitureList.
	/// </summary>
	[SerializeField]
	List<FurnitureManager> hitFurnitureList = new List<FurnitureManager>(); // 該当の家具リスト
	/// <summary>
	/// Set while furnitureAnimationFlag is true, cleared to null by FinishFurnitureAnimation.
	/// </summary>
	FurnitureManager animationFurniture; // アニメーションしている家具

	/// <summary>
	/// Seconds remaining in the furniture animation, counted down by UpdateFurnitureAnimation.
	/// </summary>
	float furnitureAnimationCount;
	/// <summary>
	/// Each eligible furniture piece gets its own 30% roll, in list order; the first success wins.
	/// </summary>
	const int FurnitureAnimationRate = 30; // 何%で家具のアニメーションをするか：未

	/// <summary>
	/// Tower positions are local to the furniture's animation parent.
	/// </summary>
	Vector3 towerUpPos = new Vector3(70, 235, -10); // オブジェクトのy座標を使用
	Vector3 towerDownPos = new Vector3(-85, 100, -10); // オブジェクトのy座標を使用
	/// <summary>
	/// Cycles 0–3: 0 pauses at the bottom, 1 climbs, 2 pauses at the top, 3 descends.
	/// </summary>
	int towerAnimIdx = 0;
	/// <summary>
	/// Pause range at either end of the tower, 1 to 3 s.
	/// </summary>
	float[] towerStopTime = { 1f, 3f };
	/// <summary>
	/// Seconds each climb or descent takes.
	/// </summary>
	float towerMoveTime = 0.5f;

	/// <summary>
	/// Toggles between the two bath motions.
	/// </summary>
	int bathAnimIdx = 0;
	/// <summary>
	/// Each bath motion lasts 3 to 6 s.
	/// </summary>
	float[] bathTime = { 3f, 6f };

	/// <summary>
	/// 家具のアニメーション行動検知
	/// </summary>
	/// <returns></returns>
	bool CheckFurnitureAniimation()
	{
		if (CheckDoubleTouchCome() == false)
		{
			return false;
		}
		// A piece qualifies when no other cat is using it, the master data marks it as animatable,
		// it is not being dragged, and the 30% roll succeeds.
		for (int i = 0, count = hitFurnitureList.Count; i < count; ++i)
		{
			// 使用していない & 対象 & 掴まれてない
			if (
				hitFurnitureList[i].playingCat == null &&
				MstData.CheckAnimationFurniture(hitFurnitureList[i].mstBuilding) &&
				!hitFurnitureList[i].stationaryMove.catchFlag &&
				UnityEngine.Random.Range(0, 100) < FurnitureAnimationRate
			)
			{
				animationFurniture = hitFurnitureList[i];
				furnitureAnimationFlag = true;
				// Claiming the furniture through playingCat stops other cats from picking the same
				// piece.
				hitFurnitureList[i].playingCat = this;
				tileCheckFlag = false;
				// Local placement under the animation parent, with scale set to the inverse of the
				// parent's y scale so the cat keeps its size; for example, a parent at 2 gives
				// 0.5.
				base.transform.SetParent(animationFurniture.animationParent.transform, false);
				base.transform.SetLocalScale(1f / animationFurniture.animationParent.transform.localScale.y);

				// 該当の家具にアニメーションしていることを通知
				if(animationFurniture.furnitureAnimation != null)
				{
					animationFurniture.furnitureAnimation.PlayAnimation("cat_toy");
				}

				SetReverce(false);
				// Type 1 eats for 6 s, type 2 plays with the toy for 7 s, type 3 climbs the tower
				// for 8 to 10 s, starting with a 1 to 3 s pause at the bottom.
				switch (hitFurnitureList[i].mstBuilding.type)
				{
					case 1:
						base.transform.SetLocalPosition(75, 40, 10);
						furnitureAnimationCount = 6f;
						ChangeMotion(MotionType.FoodDish);
						break;
					case 2:
						base.transform.SetLocalPosition(110, 15, -10);
						furnitureAnimationCount = 7f;
						ChangeMotion(MotionType.Toy);
						break;
					case 3:
						base.transform.SetLocalPosition(towerDownPos);
						furnitureAnimationCount = UnityEngine.Random.Range(8f, 10f);
						ChangeMotion(MotionType.Tower_Stop);
						towerAnimIdx = 0;
						motionDeltaTimer = UnityEngine.Random.Range(towerStopTime[0], towerStopTime[1]);
						break;
				}
				// Returning true makes UpdateMotionTime skip its random motion.
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 家具アニメーション中断
	/// </summary>
	public void CancelFurnitureAnimation()
	{
		// Does nothing unless a furniture animation is running. The furniture's animation is
		// stopped, the cat is detached, and then Angry replaces the FinishFurniture motion that
		// detaching sets.
		if (furnitureAnimationFlag == false)
		{
			return;
		}

		if (animationFurniture.furnitureAnimation != null)
		{
			animationFurniture.furnitureAnimation.PlayAnimation("cat_toy_stop");
		}
		FinishFurnitureAnimation();

		ChangeMotion(MotionType.Angry);
	}

	/// <summary>
	/// 家具アニメーション終了
	/// </summary>
	public void FinishFurnitureAnimation()
	{
		// Re-attaches the cat to the furniture's parent while keeping its world position, resets
		// scale to one, and restores tile sorting. animationFurniture must still be set when this
		// is called. The FinishFurniture motion then plays for 1 s before returning to None.
		base.transform.SetParent(animationFurniture.transform.parent, true);
		base.transform.SetLocalScale(Vector3.one);
		animationFurniture.FinishFurnitureAnimation();
		furnitureAnimationFlag = false;
		tileCheckFlag = true;
		animationFurniture = null;

		ChangeMotion(MotionType.FinishFurniture);
	}

	/// <summary>
	/// アニメーション中の更新
	/// </summary>
	void UpdateFurnitureAnimation()
	{
		// Detaches the cat once the remaining time reaches zero or below.
		furnitureAnimationCount -= Time.deltaTime;
		if(furnitureAnimationCount <= 0)
		{
			FinishFurnitureAnimation();
		}
	}

	void UpdateCare1()
	{
		// 正面、変化なし
	}
	void UpdateToy()
	{
		UpdateFurnitureAnimation();
	}
	void UpdateFoodDish()
	{
		UpdateFurnitureAnimation();
	}
	void UpdateTower()
	{
		// When a phase timer runs out, the cat moves to the next phase. Init does not touch
		// motionDeltaTimer, so setting it before or after ChangeMotion gives the same result.
		motionDeltaTimer -= Time.deltaTime;

		if(motionDeltaTimer <= 0)
		{
			towerAnimIdx = (towerAnimIdx + 1) % 4;
			switch(towerAnimIdx)
			{
				case 0:
					base.transform.localPosition = towerDownPos;
					motionDeltaTimer = UnityEngine.Random.Range(towerStopTime[0], towerStopTime[1]);
					ChangeMotion(MotionType.Tower_Stop);
					break;
				case 1:
					motionDeltaTimer = towerMoveTime;
					ChangeMotion(MotionType.Tower_Up);
					break;
				case 2:
					base.transform.localPosition = towerUpPos;
					motionDeltaTimer = UnityEngine.Random.Range(towerStopTime[0], towerStopTime[1]);
					ChangeMotion(MotionType.Tower_Stop);
					break;
				case 3:
					motionDeltaTimer = towerMoveTime;
					ChangeMotion(MotionType.Tower_Down);
					break;
			}
		}

		// 上下移動
		if (towerAnimIdx % 2 == 1)
		{
			base.transform.localPosition = Vector3.Lerp(
				towerAnimIdx == 1 ? towerDownPos : towerUpPos,
				towerAnimIdx == 1 ? towerUpPos : towerDownPos,
				1f - motionDeltaTimer / towerMoveTime
			);
		}
		// The overall furniture timer runs during every tower phase, so it can end the animation
		// mid-climb.
		UpdateFurnitureAnimation();
	}
	void UpdateCare5()
	{
		// 正面、変化なし
	}
	void UpdateCare6()
	{
		// Switches between the two bath motions every 3 to 6 s. This updater never counts down the
		// furniture timer.
		motionDeltaTimer -= Time.deltaTime;
		if(motionDeltaTimer <= 0)
		{
			bathAnimIdx = (bathAnimIdx + 1) % 2;
			motionDeltaTimer = UnityEngine.Random.Range(bathTime[0], bathTime[1]);
			if (bathAnimIdx == 0)
			{
				ChangeMotion(MotionType.Care6_1);
			}
			else
			{
				ChangeMotion(MotionType.Care6_2);
			}
		}
	}

	#endregion
	#region	猫タッチを行った時の横に出現するアニメーション関連、↓呼び出し
	/// <summary>
	/// Hidden in visitor mode. When it is assigned, the heart is shown only after expTweenTimer has
	/// run out.
	/// </summary>
	[SerializeField]
	SpriteRenderer cityStrokeOkSprite = null;

	[SerializeField]
	GameObject expStarObject = null;							//猫タッチを行った際の星アニメーションイラスト
	[SerializeField]
	protected GameObject sendExpStarObject;						//猫タッチ
	[SerializeField]
	List<Image> expStarSpriteList = new List<Image>();			//用途不明

	[SerializeField]
	Text expStarNum = null;							//猫タッチ値

	/// <summary>
	/// Captured once. A true zero offset cannot be told apart from "unset", so it is recomputed in
	/// that case.
	/// </summary>
	Vector3 defaultExpStarPos;
	/// <summary>
	/// While positive, the star is shown and the heart hidden. UpdateCityStroke counts it down.
	/// </summary>
	float expTweenTimer;							//見えなくするように

	void InitCityStroke()
	{
		if (expStarObject == null || sendExpStarObject == null)
		{
			return;
		}
		if (defaultExpStarPos == default(Vector3))
		{
			// The star's offset is its own local position plus its parent's local position, taken
			// before reparenting.
			defaultExpStarPos = expStarObject.transform.localPosition + expStarObject.transform.parent.localPosition;
		}
		// After reparenting, UpdateCityStroke places the star every frame by adding the cat's
		// position to the stored offset.
		if (expStarObject.transform.parent != sendExpStarObject)
		{
			expStarObject.transform.SetParent(sendExpStarObject.transform);
		}
	}

	void UpdateCityStroke()
	{
		if (expTweenTimer > 0)
		{
			expTweenTimer -= Time.deltaTime;
		}
		if (cityStrokeOkSprite != null)
		{
			if (heartSprite != null)
			{
				heartSprite.gameObject.SetActive((expTweenTimer <= 0));
			}
		}
		if (boxCollider != null)
		{
			// The cat cannot be touched while on furniture, while CreateFurniture.IsChangingBack
			// is set, or while StationaryMove.NowStationaryMove is non-null.
			boxCollider.enabled = !furnitureAnimationFlag && !CreateFurniture.IsChangingBack &&
								  StationaryMove.NowStationaryMove == null;
		}
		if (expStarObject != null && sendExpStarObject != null)
		{
			if (furnitureAnimationFlag == false)
			{
				expStarObject.transform.localPosition = defaultExpStarPos + base.gameObject.transform.localPosition;
			}
			else
			{
				// On furniture the cat's local position is relative to the furniture, so its
				// great-grandparent's local position is added as well.
				expStarObject.transform.localPosition = defaultExpStarPos + base.gameObject.transform.parent.parent.parent.localPosition + base.gameObject.transform.localPosition;//Note:仕方ない
			}
			expStarObject.gameObject.SetActive((expTweenTimer > 0));
		}
	}

	public void CityStrokeOkActiveFalse()
	{
		if (expStarObject != null)
		{
			expStarObject.SetActive(false);
		}
		if (cityStrokeOkSprite != null)
		{
			cityStrokeOkSprite.gameObject.SetActive(false);
		}
	}

	#endregion

	#region ビジターハウス

	//指定猫のカメラへ同じ位置に
	public Vector3 GetWorldPosFromTargetCamera(GameObject target)
	{
		// Maps the target's viewport position from camera into targetCamera. Converting to Vector2
		// drops the depth, so the point lies at zero distance from targetCamera.
		Vector2 viewportPos = camera.WorldToViewportPoint(target.transform.position);

		return targetCamera.ViewportToWorldPoint(viewportPos);
	}

	[SerializeField]
	protected UnityEngine.UI.Text visitorNameLabel = null;
	[SerializeField]
	protected GameObject visitorNameObject = null;
	/// <summary>
	/// Update takes the pinned visitor path, SetTouchVelocity ignores touches, and SetInfo hides
	/// the name label when this is false.
	/// </summary>
	public bool visitorFlag = false;
	[SerializeField]
	UnityEngine.Camera targetCamera = null;

	/// <summary>
	/// ビジターハウスに配置されている場合の情報を更新する
	/// </summary>
	public void SetVisitorInfo(string name)
	{
		// Moves the name label under the same object as the star. An empty name keeps the previous
		// label text, and the star is hidden.
		if(this.visitorNameObject.transform.parent != this.sendExpStarObject)
		{
			this.visitorNameObject.transform.SetParent(this.sendExpStarObject.transform);
		}

		if(!string.IsNullOrEmpty(name))
		{
			this.visitorNameLabel.text = name;
		}
		this.visitorNameObject.SetActive(true);
		if(this.expStarObject != null)
		{
			this.expStarObject.SetActive(false);
		}
	}

	/// <summary>
	/// ビジター情報を消す
	/// </summary>
	public void DeleteVisitor()
	{
		if(this.visitorNameObject != null)
		{
			this.visitorNameObject.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// Static, so one count is shared by every cat. CheckEat increments it starting from -1.
	/// </summary>
	public static int EatNum = -1;

	public static int LoveMaxNum = 0;
}
