/*
 * Displays one stage button. Initialize sets the stage number and chooses the frame sprite from
 * the drop data and the saved rank. It locks stages above the released limit, shows the earned
 * stars and number, and wires the button to Click, which passes the number to
 * PuzzleSelectManager.ClickStageNode.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パズルのステージのノード
/// </summary>
public class PuzzleSelectStageNode : MonoBehaviour {

	/// <summary>
	/// ステージのアイコン画像の数
	/// </summary>
	public const int StageIconImageNum = 8;

	/// <summary>
	/// パズルセレクトマネージャ
	/// </summary>
	[SerializeField]
	private PuzzleSelectManager puzzleSelectManager = null;

	/// <summary>
	/// 表示設定用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject topObject = null;

	/// <summary>
	/// 表示設定用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject bottomObject = null;

	/// <summary>
	/// ステージ番号
	/// </summary>
	public int stageNo { private set; get; }

	/// <summary>
	/// ステージのフレームイメージ
	/// </summary>
	[SerializeField]
	private Image frameImage = null;

	/// <summary>
	/// ステージ番号テキスト
	/// </summary>
	[SerializeField]
	private Text stageNoText = null;

	/// <summary>
	/// スターオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject starObject = null;

	/// <summary>
	/// スターオンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] starOnObjects = null;

	/// <summary>
	/// ボタン
	/// </summary>
	[SerializeField]
	private Button button = null;

	//表示しているか
	private bool isDisp = false;

	//有効になっているか？
	private bool isRelease = true;

	//表示を有効にしているか？
	private bool isActive = true;

	/// <summary>
	/// 自動リセット
	/// </summary>
	private void Reset()
	{
		// Auto-wires references from children named Frame, Num, Star and Star/1/on to Star/3/on. A
		// reference whose child is missing keeps its previous value.
		Transform target = null;
		target = transform.Find ("Frame");
		if (target != null) {
			frameImage = target.GetComponent<Image> ();
			button = target.GetComponent<Button> ();
		}
		target = transform.Find ("Num");
		if (target != null) {
			stageNoText = target.GetComponent<Text> ();
		}
		target = transform.Find ("Star");
		if (target != null) {
			starObject = target.gameObject;
		}
		starOnObjects = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			target = transform.Find ("Star/" + (i + 1) + "/on");
			if (target != null) {
				starOnObjects [i] = target.gameObject;
			}
		}
	}

	/// <summary>
	/// メインワールドで外部から呼び出す有効になったコールバック
	/// </summary>
	public void Initialize(int stageNo, int releaseLastStage)
	{
		this.stageNo = stageNo;
		isDisp = true;
		MstStageDrop stageDrop = MstData.GetPuzzleStageDropFromStageId (stageNo);
		int star = SaveData.Instance.GetPuzzleRank (stageNo);
		if (stageDrop != null) {
			if (stageDrop.first == true) {
				if (stageDrop.needStar <= star) {
					// The icon cycles through the 8 images every 50 stages: stages 1-50 use
					// stageicon_1, 51-100 use stageicon_2, and 401-450 wrap back to stageicon_1.
					frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("stageicon_" + (((stageNo - 1) / 50 % StageIconImageNum) + 1));
				} else {
					// An unearned first-time drop gets its own frame. Repeatable drops choose a
					// frame by category; other categories keep the current sprite.
					frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("drop_stage_icon_3");
				}
			} else {
				switch (stageDrop.itemCategory) {
				case BuyManager.Category.Cat:
					frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite ("drop_stage_icon_1");
					break;
				case BuyManager.Category.Building:
					frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite ("drop_stage_icon_2");
					break;
				}
			}
			// A locked drop stage keeps its drop frame tinted gray; a locked normal stage gets the
			// lock sprite instead.
			if (stageNo > releaseLastStage) {
				SetUnrelease ();
				frameImage.color = Color.gray;
			}
		} else {
			if (stageNo > releaseLastStage) {
				SetUnrelease ();
				frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite ("stageicon_lock");
			} else {
				frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite ("stageicon_" + (((stageNo - 1) / 50 % StageIconImageNum) + 1));
			}
		}
		// SetUnrelease hides starObject, so locked stages skip the stars and number.
		if (starObject.activeSelf == true) {
			for (int i = 0; i < starOnObjects.Length; i++) {
				starOnObjects [i].SetActive (i >= star ? false : true);
			}
			stageNoText.text = stageNo.ToString();
		}

		button.onClick.AddListener (() => {
			Click ();
		});
	}

	/// <summary>
	/// 未リリース
	/// </summary>
	private void SetUnrelease()
	{
		stageNoText.text = string.Empty;
		starObject.SetActive (false);
		button.enabled = false;
		isRelease = false;
	}

	/// <summary>
	/// クリックされた
	/// </summary>
	public void Click()
	{	
		puzzleSelectManager.ClickStageNode (stageNo);
	}


}
