/*
 * One panel that holds up to 100 stage nodes, split into a front half and a rear half of 50
 * (StageDispSpan). Initialzie numbers the nodes from the group id. It hides nodes beyond the
 * master total and the whole rear half when the group does not use it. Update compares the group's
 * y position with marker objects and switches each half's objects on or off only when its state
 * changes, so off-screen halves are deactivated while scrolling.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パズルのステージグループ
/// </summary>
public class PuzzleSelectStageGroup : MonoBehaviour {

	/// <summary>
	/// ステージグループのアイコン数
	/// </summary>
	public const int StageGroupIcon = 100;
	/// <summary>
	/// ステージを表示する間隔
	/// </summary>
	public const int StageDispSpan = 50;

	/// <summary>
	/// ステージのノード
	/// </summary>
	[SerializeField]
	private PuzzleSelectStageNode[] stageNodes = null;



	//自分が何番目のグループか？
	private int groupId = 0;
	//裏表示を使用するかどうか
	private bool isUseRear = false;

	/// <summary>
	/// 表処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] frontObjects = null;

	/// <summary>
	/// 裏処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] rearObjects = null;

	/// <summary>
	/// 表処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject frontTopObject = null;

	/// <summary>
	/// 表処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject frontBottomObject = null;

	/// <summary>
	/// 裏処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject rearTopObject = null;

	/// <summary>
	/// 裏処理用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject rearBottomObject = null;

	//表示を有効にしているか？
	private bool isFrontActive = true;

	//表示を有効にしているか？
	private bool isRearActive = true;

	/// <summary>
	/// Collects the child nodes, including inactive ones, in hierarchy order; that order fixes each
	/// node's stage number.
	/// </summary>
	private void Reset()
	{
		stageNodes = gameObject.GetComponentsInChildren<PuzzleSelectStageNode> (true);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="groupId">グループID</param>
	public void Initialzie(int groupId, bool isUseRear, int mstLastStage, int releaseLastStage)
	{
		//グループID記憶
		this.groupId = groupId;
		this.isUseRear = isUseRear;
		Utility.SetActive (rearObjects, isUseRear);	

		for (int i = 0; i < stageNodes.Length; i++) {
			//最後のステージから100-groupIdの1だけ引いた数より上のマスターの表示を停止する
			if ((isUseRear == false && i >= StageDispSpan) || (mstLastStage < ((i) + ((groupId - 1) * StageGroupIcon) + 1))) {
				stageNodes [i].gameObject.SetActive (false);
			} else {
				stageNodes [i].gameObject.SetActive (true);
				stageNodes [i].Initialize ((i) + ((groupId - 1) * StageGroupIcon) + 1, releaseLastStage);
			}
		}
	}

	/// <summary>
	/// ステージノード取得
	/// </summary>
	/// <returns>ステージノード</returns>
	/// <param name="stageNo">ステージ番号</param>
	public PuzzleSelectStageNode GetStageNode(int stageNo)
	{
		for (int i = 0; i < stageNodes.Length; i++) {
			if (stageNodes [i].stageNo == stageNo) {
				return stageNodes [i];
			}
		}
		// Returns null when no node carries the number; hidden nodes are never initialized and
		// keep stageNo 0.
		return null;
	}

	void Update()
	{
		// The booleans ensure SetActive runs only on a change, not every frame.
		if (transform.position.y > frontTopObject.transform.position.y ||
			transform.position.y < frontBottomObject.transform.position.y) {
			if (isFrontActive == true) {
				isFrontActive = false;
				Utility.SetActive (frontObjects, false);
			}
		} else if (transform.position.y <= frontTopObject.transform.position.y && transform.position.y >= frontBottomObject.transform.position.y) {
			if (isFrontActive == false) {
				isFrontActive = true;
				Utility.SetActive (frontObjects, true);
			}
		}


		// Without a rear half, the rear objects stay as Initialzie left them.
		if (isUseRear == false) {
			return;
		}
		if (transform.position.y > rearTopObject.transform.position.y ||
			transform.position.y < rearBottomObject.transform.position.y) {
			if (isRearActive == true) {
				isRearActive = false;
				Utility.SetActive (rearObjects, false);
			}
		} else if (transform.position.y <= rearTopObject.transform.position.y && transform.position.y >= rearBottomObject.transform.position.y) {
			if (isRearActive == false) {
				isRearActive = true;
				Utility.SetActive (rearObjects, true);
			}
		}
	}
}
