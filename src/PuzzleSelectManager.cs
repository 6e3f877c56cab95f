/*
 * Runs the puzzle stage-select screen. On Start it builds stage-group panels and jump-list nodes
 * from the saved progress and the master stage total, then scrolls the content so the current
 * stage is in view. The static StageNo carries a stage number across scene loads: when it is
 * positive, Start opens the ready window for that stage and resets it to -1. Each frame refreshes
 * the heart count and refill timer and grows or shrinks the jump button based on recent scrolling.
 * Jump nodes call ClickJumpNode, which closes the jump panel and animates the scroll to the target
 * stage; stage nodes call ClickStageNode, which opens the ready window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// パズルのステージ選択シーンのマネージャー
/// </summary>
public class PuzzleSelectManager : MonoBehaviour {

	/// <summary>
	/// ステージセレクトの起点となるステージ番号
	/// </summary>
	public static int StageNo = -1;

	/// <summary>
	/// 表示しているステージ番号
	/// </summary>
	public int stageNo = -1;

	/// <summary>
	/// チュートリアル
	/// </summary>
	[SerializeField]
	private MainTutorial mainTutorial = null;

	/// <summary>
	/// ステージの位置間隔
	/// </summary>
	public const float StagePositionSpan = 915.0f;

	/// <summary>
	/// ステージの位置間隔
	/// </summary>
	public const float StagePositionSpan2 = 1033.0f;

	/// <summary>
	/// ステージのグループベース
	/// </summary>
	[SerializeField]
	private PuzzleSelectStageGroup stageGroupBase = null;

	/// <summary>
	/// ステージのグループリスト
	/// </summary>
	private List<PuzzleSelectStageGroup> stageGroupList = new List<PuzzleSelectStageGroup>();

	/// <summary>
	/// スクロール込みコンテント
	/// </summary>
	[SerializeField]
	private RectTransform scrollContent = null;


	/// <summary>
	/// ジャンプオブジェクト
	/// </summary>
	[SerializeField, Header("ジャンプ")]
	private GameObject jumpObject = null;

	/// <summary>
	/// ジャンプノードベース
	/// </summary>
	[SerializeField]
	private PuzzleSelectJumpNode jumpNodeBase = null;

	/// <summary>
	/// X position the jump panel slides to when open; UpdateJumpUI eases between 0 and this value.
	/// </summary>
	private const float moveJumpX = -96;

	//開いているかどうか
	private bool isOpenJump = false;

	/// <summary>
	/// Length of the jump scroll in seconds. ClickJumpNode recomputes it from the scroll distance
	/// before each scroll coroutine starts.
	/// </summary>
	private float jumpTime = 1.0f;

	//コルーチン
	private Coroutine jumpUICoroutine = null;

	/// <summary>
	/// スクロールレクト
	/// </summary>
	[SerializeField]
	private ScrollRect scrollRect = null;

	//スクロールのスタート位置
	private float jumpStartPos = 0.0f;

	//スクロールのエンド位置
	private float jumpEndPos = 0.0f;

	//コルーチン
	private Coroutine jumpScrollCoroutine = null;

	//ジャンプボタン
	[SerializeField]
	private GameObject jumpButton = null;

	//ジャンプ閉じるカウント
	private float jumpCloseCount = 0.0f;


	/// <summary>
	/// レディーウィンドウ
	/// </summary>
	[SerializeField, Header("レディダイアログ")]
	private PuzzleSelectReadyWindow readyWindow = null;

	/// <summary>
	/// 体力テキスト
	/// </summary>
	[SerializeField, Header("ハート")]
	private Text heartNumText = null;

	/// <summary>
	/// 体力追加時間テキスト
	/// </summary>
	[SerializeField]
	private Text addHeartTimeText = null;


	// Use this for initialization
	void Start () {
		// Initialize must run before IsTutorial is read; during the tutorial hearts are refilled
		// to the maximum so a stage can be played.
		mainTutorial.Initialize ();
		if (MainTutorial.IsTutorial) {
			SaveData.Instance.heart = MstData.HeartMax;
			MainTutorial.SetData (MainTutorial.Phase.OpenPuzzleHelp);
		}
		// The jump button starts hidden at scale 0; UpdateJumpButton grows it once the player
		// scrolls.
		jumpButton.transform.SetLocalScale (0.0f);
		// Groups must exist before InitializeScroll, because it looks the stage node up in
		// stageGroupList.
		CreateStageIcon ();
		CreateJumpNode ();
		// ReadyWindow.ClickPlay sets StageNo before leaving the scene. Resetting it here means a
		// later entry without play falls back to stage 1.
		if (StageNo > 0) {
			ClickStageNode (StageNo);
			stageNo = StageNo;
			StageNo = -1;
		} else {
			stageNo = 1;	
		}
		InitializeScroll ();
	}

	private void InitializeScroll()
	{
		// Each group holds 100 stages, so stage 150 is found in list entry (149 / 100) = 1.
		PuzzleSelectStageNode stageNode = stageGroupList [(stageNo - 1) / 100].GetStageNode (stageNo);
		Vector3 stagePosition = scrollContent.InverseTransformPoint (stageNode.transform.position);
		// The scroll target is the stage's local y negated plus 208, kept no lower than 800 minus
		// the content height. For a content height of 3000, anything below -2200 becomes -2200.
		jumpEndPos = -stagePosition.y + 208.0f;
		if (jumpEndPos < -scrollContent.sizeDelta.y + 800) {			
			jumpEndPos = -scrollContent.sizeDelta.y + 800;
		}
		scrollContent.anchoredPosition = new Vector2 (scrollContent.anchoredPosition.x, jumpEndPos);
	}

	// Update is called once per frame
	void Update () {
		UpdateHeart ();
		UpdateJumpButton ();
	}

	/// <summary>
	/// ステージアイコン一覧の生成
	/// </summary>
	public void CreateStageIcon()
	{
		// The shown range runs to 50 stages past the released stage, capped at the master total.
		// Example: released 120, total 500 gives lastStage 170, 2 groups ((169/100)+1) and 4
		// half-group nodes ((169/50)+1).
		int puzzleReleaseLastStage = SaveData.Instance.GetLastPuzzleStage();
		int mstLastStage = WorldManager.GetStageTotal ();
		if (puzzleReleaseLastStage > mstLastStage) {
			puzzleReleaseLastStage = mstLastStage;
		}
		int lastStage = puzzleReleaseLastStage + PuzzleSelectStageGroup.StageGroupIcon / 2;
		// With nothing released, lastStage becomes 51 rather than 50, so the node count is 2 and
		// the first group is set up with its rear half.
		if (puzzleReleaseLastStage == 0) {
			lastStage++;
		}
		if (lastStage > mstLastStage) {
			lastStage = mstLastStage;
		}
		int stageGroupNum = ((lastStage - 1) / (PuzzleSelectStageGroup.StageGroupIcon * 1)) + 1;
		int stageNodeNum = ((lastStage - 1) / (PuzzleSelectStageGroup.StageGroupIcon / 2)) + 1;
		int stageGroupLimitNum = stageNodeNum;
		stageGroupBase.gameObject.SetActive (true);
		for (int i = 0; i < stageGroupNum; i++) {
			var groupObj = Instantiate (stageGroupBase);
			groupObj.transform.SetParent (stageGroupBase.transform.parent, false);
			// Each new group sits 1948 units higher than the previous one. SetAsFirstSibling puts
			// later groups earlier in the parent's child order.
			groupObj.transform.AddLocalPositionY (i * 1948.0f);
			groupObj.transform.SetAsFirstSibling ();
			stageGroupList.Add (groupObj);
			// A group uses its rear half while at least two half-group nodes remain, and the count
			// drops by two per group. Passing released + 1 keeps the next stage unlocked, because
			// nodes lock only above that value.
			stageGroupList [i].Initialzie (i + 1, stageNodeNum >= 2, mstLastStage, puzzleReleaseLastStage + 1);
			stageNodeNum -= 2;
		}
		stageGroupBase.gameObject.SetActive (false);
		float moveY = 0;
		// Content height grows for each half-group beyond the first two, alternating 1033 for even
		// and 915 for odd indices. For 4 nodes: i=2 adds 1033 and i=3 adds 915, totalling 1948,
		// the same as one group offset. The result is added to the current height, so this must
		// run only once per scene.
		for (int i = 2; i < stageGroupLimitNum; i++) {
			if (i % 2 != 0) {
				moveY += StagePositionSpan;
			} else {
				moveY += StagePositionSpan2;
			}
		}
		scrollContent.sizeDelta = new Vector2 (scrollContent.sizeDelta.x, scrollContent.sizeDelta.y + moveY);
	}

	private void CreateJumpNode()
	{
		int puzzleReleaseLastStage = SaveData.Instance.GetLastPuzzleStage();
		int mstLastStage = WorldManager.GetStageTotal ();
		if (puzzleReleaseLastStage > mstLastStage) {
			puzzleReleaseLastStage = mstLastStage;
		}
		// Jump nodes get their own limit of 50 past the released stage, capped at the total. One
		// node exists per 50 master stages: a total of 500 gives (499/50)+1 = 10.
		int lastStage = puzzleReleaseLastStage + 50;
		if (lastStage > mstLastStage) {
			lastStage = mstLastStage;
		}
		int stageJumpNum = (mstLastStage - 1) / (PuzzleSelectStageGroup.StageGroupIcon / 2) + 1;
		jumpNodeBase.gameObject.SetActive (true);
		for (int i = 0; i < stageJumpNum; i++) {
			var jumpObj = Instantiate (jumpNodeBase);
			jumpObj.transform.SetParent (jumpNodeBase.transform.parent, false);
			jumpObj.transform.SetAsFirstSibling ();
			jumpObj.Initialize (i + 1, lastStage);
		}
		jumpNodeBase.gameObject.SetActive (false);
	}

	/// <summary>
	/// ジャンプ開く閉じるクリック
	/// </summary>
	public void ClickOpenJump()
	{
		// Stopping the running slide prevents two coroutines from moving the panel at once. The
		// new slide starts from the fixed end position, not the current one, so an interrupted
		// slide jumps before it eases.
		if (jumpUICoroutine != null) {
			StopCoroutine (jumpUICoroutine);
			jumpUICoroutine = null;
		}
		isOpenJump = !isOpenJump;
		jumpUICoroutine = StartCoroutine (UpdateJumpUI ());
	}

	private IEnumerator UpdateJumpUI()
	{
		float start = (isOpenJump == false ? moveJumpX : 0.0f);
		float end = (isOpenJump == true ? moveJumpX : 0.0f);
		float animCount = 0;
		// The slide takes 0.5 seconds. The final assignment pins the exact end, since the last
		// frame's ratio can pass 1.
		while (animCount < 0.5f) {
			animCount += Time.deltaTime;
			jumpObject.transform.SetLocalPositionX (Ease.InOutQuart (start, end, animCount / 0.5f));
			yield return null;
		}
		jumpObject.transform.SetLocalPositionX (end);
		yield break;
	}

	/// <summary>
	/// ジャンプノードクリック
	/// </summary>
	/// <param name="stageId">ステージ番号</param>
	public void ClickJumpNode(int stageId, int stageIndex)
	{
		//閉じる
		ClickOpenJump();
		// Jump indices are mapped to groups two at a time: index 3 or 4 both select list entry 1.
		PuzzleSelectStageNode stageNode = stageGroupList [(stageIndex - 1) / 2].GetStageNode (stageId);
		Vector3 stagePosition = scrollContent.InverseTransformPoint (stageNode.transform.position);
		Debug.Log (stagePosition);
		// Zeroing the velocity and disabling the ScrollRect keeps inertia or dragging from
		// overwriting anchoredPosition during the animation. UpdateJumpScroll re-enables it when
		// done.
		scrollRect.velocity = Vector2.zero;
		scrollRect.enabled = false;
		jumpStartPos = scrollContent.anchoredPosition.y;
		jumpEndPos = -stagePosition.y + 208.0f;
		// Duration is 0.3 seconds per 950 units of distance, so 1900 units take 0.6 s. A zero
		// distance gives 0, which skips the loop and sets the end position at once.
		jumpTime = Mathf.Abs(jumpEndPos - jumpStartPos) / 950 * 0.3f;
		if (jumpScrollCoroutine != null) {
			StopCoroutine (jumpScrollCoroutine);
			jumpScrollCoroutine = null;
		}
		jumpScrollCoroutine = StartCoroutine (UpdateJumpScroll ());
	}

	private IEnumerator UpdateJumpScroll()
	{
		float animCount = 0;
		while (animCount < jumpTime) {
			animCount += Time.deltaTime;
			scrollContent.anchoredPosition = new Vector2 (scrollContent.anchoredPosition.x, Ease.Linear (jumpStartPos, jumpEndPos, animCount / jumpTime));
			yield return null;
		}
		scrollContent.anchoredPosition = new Vector2 (scrollContent.anchoredPosition.x, jumpEndPos);
		scrollRect.enabled = true;
		yield break;
	}

	/// <summary>
	/// スクロールされた
	/// </summary>
	/// <param name="move">移動.</param>
	public void UpdateSscroll(Vector2 move)
	{
		// Any scroll resets a 2-second countdown that keeps the jump button shown.
		jumpCloseCount = 2.0f;
	}

	/// <summary>
	/// ジャンプボタン更新
	/// </summary>
	private void UpdateJumpButton()
	{
		// The countdown runs only while the jump panel is closed, so the button stays while the
		// panel is open.
		if (isOpenJump == false) {
			jumpCloseCount -= Time.deltaTime;
		}

		if (jumpCloseCount > 0) {
			if (jumpButton.transform.localScale.x < 1.0f) {
				// Scale changes 5 units per second, so a full show or hide takes 0.2 s. It is
				// clamped to the range 0 to 1.
				jumpButton.transform.AddLocalScale (5.0f * Time.deltaTime);
				if (jumpButton.transform.localScale.x > 1) {
					jumpButton.transform.SetLocalScale (1);
				}
			}
		}

		if (jumpCloseCount <= 0.0f) {
			if (jumpButton.transform.localScale.x > 0.0f) {
				jumpButton.transform.AddLocalScale (-5.0f * Time.deltaTime);
				if (jumpButton.transform.localScale.x < 0) {
					jumpButton.transform.SetLocalScale (0);
				}
			}
		}
	}

	/// <summary>
	/// ステージがクリックされた
	/// </summary>
	/// <param name="stageNo">ステージ番号.</param>
	public void ClickStageNode(int stageNo)
	{
		// The jump panel is closed first so it does not stay open behind the ready window.
		if (isOpenJump == true) {
			ClickOpenJump ();
		}
		readyWindow.Open (stageNo);
	}

	/// <summary>
	/// 体力更新
	/// </summary>
	private void UpdateHeart()
	{
		if (SaveData.Instance == null) {
			return;
		}
		int heartNum = SaveData.Instance.heart;
		// A zero or negative heart count is shown as "0".
		if (heartNum > 0) {
			heartNumText.text = heartNum.ToString ();
		} else {
			heartNumText.text = "0";
		}

		if (heartNum >= MstData.HeartMax) {
			addHeartTimeText.text = "MAX!";
		} else {
			// The timer is shown as mm:ss with fractional seconds dropped; 125.7 shows as "02:05".
			int timeNum = (int)SaveData.Instance.addHeartTimer;
			addHeartTimeText.text = (timeNum / 60).ToString("D2") + ":" + (timeNum % 60).ToString("D2");
		}
	}
}
