/*
 * Animates the background-selection panel while CreateFurniture reports that a background change
 * is in progress. The panel slides up from 300 units below and fades in over 0.35 seconds, and it
 * reverses when the change ends. While the wall or floor category is selected, that sprite pulses
 * in brightness. ClickFinish and ClickCancel confirm or discard the change through CreateFurniture
 * and then reopen the storage window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 配置する項目の背景選択.
/// </summary>
public class SelectBack : MonoBehaviour
{
	/// <summary>
	/// 差分座標.
	/// </summary>
	public static Vector3 DiffPos = new Vector3(0.0f, -300.0f, 0.0f);

	/// <summary>
	/// 背景変更クラス.
	/// </summary>
	[SerializeField]
	private CreateFurniture createFurniture;
	/// <summary>
	/// 管理ウィンドウのクラス.
	/// </summary>
	[SerializeField]
	private StorageWindow    storageWindow;
	/// <summary>
	/// キャンセルボタン.
	/// </summary>
	[SerializeField]
	private Button           cancelButton;
	/// <summary>
	/// パネル.
	/// </summary>
	[SerializeField]
	private CanvasGroup      panel;
	/// <summary>
	/// 背景.
	/// </summary>
	[SerializeField]
	private GameObject       background;
	/// <summary>
	/// 元の座標.
	/// </summary>
	private Vector3          defaultPos;
	/// <summary>
	/// 差分の下限.
	/// </summary>
	private const  float     UnderLimit = 0.4f;
	/// <summary>
	/// 差分の時間.
	/// </summary>
	private const  float     DiffTime   = 0.35f;
	/// <summary>
	/// 差分のタイマー.
	/// </summary>
	private float            diffTimer;
	/// <summary>
	/// グリッド背景の表示時間.
	/// </summary>
	private const  float	 GridTime   = 1.0f;
	/// <summary>
	/// Brightness rises for the first 0.5 s of each one-second pulse and falls for the second.
	/// </summary>
	private const  float	 GridHalfTime  = GridTime * 0.5f;
	/// <summary>
	/// グリッド背景の表示タイマー.
	/// </summary>
	private float	 gridTimer = 0.0f;
	/// <summary>
	/// 壁用の表示クラス.
	/// </summary>
	[SerializeField]
	private SpriteRenderer wallSpriteRenderer = null;
	/// <summary>
	/// 床用の表示クラス.
	/// </summary>
	[SerializeField]
	private SpriteRenderer floorSpriteRenderer = null;
	/// <summary>
	/// 見学モード.
	/// </summary>
	private bool visitMode;

	/// <summary>
	/// 選択変数.
	/// </summary>
	private int           oldSelect;

	/// <summary>
	/// 背景点滅の明るさ具合.
	/// </summary>
	[SerializeField, Range(0.0f, 1.0f)]
	private float flashValue = 0.3f;

	/// <summary>
	/// 実行前処理.
	/// </summary>
	private void Awake()
	{
		visitMode = false;
	}

	/// <summary>
	/// 実行前処理.
	/// </summary>
	private void Start()
	{
		if(panel == null)
		{
			return;
		}
		// The resting position is taken once here, and Update offsets the panel from it.
		defaultPos = panel.transform.localPosition;
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		if(panel == null)
		{
			return;
		}

		bool active    = CreateFurniture.IsChangingBack;
		// Moves toward DiffTime while a change is in progress and toward 0 otherwise, clamped to 0
		// to 0.35. At 0.175, alpha is 0.5 and the panel sits 150 units below its resting position.
		diffTimer      = diffTimer + (active ? Time.deltaTime : -Time.deltaTime);
		if(diffTimer < 0.0f)
		{
			diffTimer = 0.0f;
		}
		else if(diffTimer > DiffTime)
		{
			diffTimer = DiffTime;
		}
		float alpha   = diffTimer / DiffTime;
		panel.transform.localPosition = defaultPos + DiffPos * (1.0f - alpha);
		panel.alpha = alpha;
		// The panel and background are switched off only once fully faded, so the fade-out can be
		// seen.
		if(diffTimer <= 0.0f && panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(false);
		}
		else if(diffTimer > 0.0f && panel.gameObject.activeSelf == false)
		{
			panel.gameObject.SetActive(true);
		}
		if(diffTimer <= 0.0f && background.activeSelf)
		{
			background.SetActive(false);
		}
		else if(diffTimer > 0.0f && background.activeSelf == false)
		{
			background.SetActive(true);
		}
		if(cancelButton != null)
		{
			// Cancelling is disabled for the whole main tutorial.
			cancelButton.interactable = MainTutorial.IsTutorial == false;
		}

		// 選択前回選択中の表示片付け.
		UpdateSpriteRenderer(wallSpriteRenderer,  1, CreateFurniture.ChangingType, oldSelect);
		// Both calls see last frame's selection, because oldSelect is updated only after them.
		UpdateSpriteRenderer(floorSpriteRenderer, 2, CreateFurniture.ChangingType, oldSelect);

		// 選択状態が更新された。
		oldSelect = CreateFurniture.ChangingType;
	}

	/// <summary>
	/// スプライトの明滅
	/// </summary>
	/// <param name="spriteRenderer">表示クラス</param>
	/// <param name="category">操作するカテゴリ</param>
	/// <param name="currentSelect">操作する元のカテゴリ</param>
	/// <param name="oldSelect">操作する変更カテゴリ</param>
	private void UpdateSpriteRenderer(SpriteRenderer spriteRenderer, int category, int currentSelect, int oldSelect)
	{
		if(spriteRenderer == null)
		{
			return;
		}


		// gridTimer is shared between both sprites, but ChangingType can equal only one category,
		// so at most one sprite advances it per frame. It restarts at 0 when a category becomes
		// newly selected.
		bool wasSelect  = (category == oldSelect);
		bool newSelect = (category == currentSelect);

		if(newSelect)
		{
			if(wasSelect != newSelect)
			{
				gridTimer = 0.0f;
			}
			gridTimer += Time.deltaTime;

			float	alpha	= 1.0f;
			if( gridTimer > GridTime )
			{
				gridTimer -= GridTime;
			}
			// Triangle wave: gridTimer 0.25 gives alpha 0.5, as does 0.75.
			if(  gridTimer <= GridHalfTime)
			{
				// 0.0→0.5でアルファ値は0.0→1.0
				alpha = gridTimer / GridHalfTime;
			}
			else
			{
				// 0.5→1.0でアルファ値は1.0→0.0
				alpha = 1.0f - (gridTimer - GridHalfTime) / GridHalfTime;
			}
			// After clamping, alpha maps onto a grey range. With flashValue 0.3, alpha 0 gives 0.7
			// and alpha 1 gives full white.
			if(alpha > 1.0f)
			{
				alpha = 1.0f;
			}
			else if(alpha < 0.0f)
			{
				alpha = 0.0f;
			}

			// 色の値変更.
			spriteRenderer.color = new Color(alpha * flashValue + (1.0f - flashValue), alpha * flashValue + (1.0f - flashValue), alpha * flashValue + (1.0f - flashValue), 1.0f);
		}
		else
		{
			// An unselected sprite is set back to white every frame, clearing any leftover tint.
			spriteRenderer.color = Color.white;
		}
	}

	/// <summary>
	/// 選択完了.
	/// </summary>
	public void ClickFinish()
	{
		// 変更中ではない
		if(CreateFurniture.IsChangingBack == false)
		{
			// Clicks are ignored unless a change is in progress, for example while the panel is
			// fading out.
			return;
		}
		// 背景の変更を確定する
		createFurniture.FinishBack();
		// 管理ウィンドウを開く
		storageWindow.Open();
	}

	/// <summary>
	/// 選択を取り消し.
	/// </summary>
	public void ClickCancel()
	{
		// 変更中ではない
		if(CreateFurniture.IsChangingBack == false)
		{
			return;
		}
		// 背景の変更を取り消す
		createFurniture.CancelBack();
		// 管理ウィンドウを開く
		storageWindow.Open();
	}
}
