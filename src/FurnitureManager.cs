/*
 * Represents one placed piece of furniture: it binds a master record and a save record, loads the
 * piece's animation prefab from Resources under animationParent and hands its renderers to
 * StationaryMove. Position and mirroring are read from the save record by
 * UpdatePositionFromDatabase. They are written back by UpdatePositionDatabase and UpdateReverce,
 * and those writes are skipped in contest mode. Update spins the object while rotation is enabled,
 * and playingCat holds the cat set by StratFurnitureAnimation until FinishFurnitureAnimation.
 */
using UnityEngine;

public class FurnitureManager : MonoBehaviour {
    /// <summary>
    /// 移動クラス（家具）
    /// </summary>
    public StationaryMove stationaryMove;
    /// <summary>
    /// アニメーションマネージメント
    /// </summary>
    public FurnitureAnimation furnitureAnimation;
    /// <summary>
    /// コライダー
    /// </summary>
    public BoxCollider boxCollider;
    /// <summary>
    /// 指定スペース用の幅
    /// </summary>
    public BoxCollider flagBoxCollider;

    public bool isContest;
    /// <summary>
    /// 位置更新フラグ
    /// </summary>
    public bool posUpdateFlag;
    /// <summary>
    /// 識別番号
    /// </summary>
    public int identityNo;
    /// <summary>
    /// マスタ情報
    /// </summary>
    public MstBuilding mstBuilding;
    /// <summary>
    /// セーブ情報
    /// </summary>
    public UserBuildingData useItem;

    /// <summary>
    /// 画像からサイズ変更
    /// </summary>
    public bool colliderSizeAuto;

    const string BuildingSpritePath = "Sprite/Building/";
    const string AnimationSpritePath = "Sprite/Animation/";
    const string FlagSpritePath = "Sprite/Flag/";

    CatManager careCat;
    bool visitMode;

    [SerializeField]
    bool rotFlag;
    [SerializeField]
    float rotValue;

    public GameObject animationParent;
    [SerializeField]
    Camera myCamera;
    [SerializeField]
    Camera targetCamera;

    [System.NonSerialized]
    public CatManager playingCat;

    public bool isHouse = true;

    public bool initFlag = true;

    // Start is called before the first frame update
    void Start() {
        visitMode = FriendWindow.IsVisit;
    }

    /// <summary>
    /// Call this before the position and flip methods, which read useItem and the prefab it
    /// attaches. bottom is true only when the master's bottom value is 1, and the scale is set on
    /// animationParent before the prefab is parented under it.
    /// </summary>
    public void Initialize(MstBuilding mstBuilding, UserBuildingData userItem) {
        this.mstBuilding = mstBuilding;
        this.useItem = userItem;
        stationaryMove.bottom = (mstBuilding.bottom == 1);
        animationParent.transform.SetLocalScale(sceneScale);
        // 画像初期化
        InitSpriteRenderer();
    }

    [SerializeField]
    float sceneScale = 1f;

    /// <summary>
    /// When r is 1 the current x scale is negated rather than set, so running this twice on one
    /// object flips it back. The position comes from the saved x and y; nothing happens without a
    /// save record.
    /// </summary>
    public void UpdatePositionFromDatabase() {
        if (useItem != null) {
            if (useItem.r == 1) {
                Vector3 scl = Vector3.zero;
                if (animationParent != null) {
                    scl = animationParent.transform.localScale;
                    scl.x = -scl.x;
                    animationParent.transform.localScale = scl;
                }
            }
            this.transform.SetLocalPosition((float)useItem.x, (float)useItem.y);
        }
    }

    // Update is called once per frame

    void Update() {
        UpdateRotate();
    }

    public void UpdatePositionDatabase() {
        if (!posUpdateFlag || isContest) { return; }
        // Coordinates are rounded to whole units, e.g. a local x of 12.6 is stored as 13.
        useItem.x = Mathf.RoundToInt(this.transform.localPosition.x);
        useItem.y = Mathf.RoundToInt(this.transform.localPosition.y);
        // isHouse chooses whether the piece is recorded as placed in the house or in the room.
        UpdateUseFlag(isHouse ? UseFlag.House : UseFlag.Room);
    }

    /// <summary>
    /// Adds rotValue degrees around z once per frame; the step is not scaled by frame time.
    /// </summary>
    void UpdateRotate() {
        if (!rotFlag) { return; }
        this.gameObject.transform.localEulerAngles += Vector3.forward * rotValue;
    }

    public void SetRotate(bool rotFlag, float rotValue) {
        this.rotFlag = rotFlag;
        this.rotValue = rotValue;
    }

    /// <summary>
    /// Skipped entirely in contest mode; otherwise the flag is set and building data is saved at
    /// once.
    /// </summary>
    public void UpdateUseFlag(UseFlag useFlag) {
        if (isContest) { return; }
        useItem.useFlag = (int)useFlag;
        // データをセーブしておく
        SaveData.Instance.SaveBuildingData(true);
    }

    /// <summary>
    /// Flips only when the current x scale differs from sclX, e.g. current 1 with sclX -1 flips,
    /// while sclX 1 does nothing.
    /// </summary>
    public void UpdateReverce(float sclX) {
        if (animationParent == null) { return; }
        if (animationParent.transform.localScale.x != sclX) {
            UpdateReverce();
        }
    }

    /// <summary>
    /// r becomes 1 when the x scale is now negative and 0 otherwise; it is set here but not saved.
    /// </summary>
    public void UpdateReverce() {
        if (animationParent == null) { return; }
        Vector3 scl = animationParent.transform.localScale;
        scl.x = -scl.x;
        animationParent.transform.localScale = scl;
        if (!isContest) {
            // セーブデータ保存
            useItem.r = (scl.x < 0) ? 1 : 0;
        }
    }

    public void SaveReverce() {
        if (animationParent == null) { return; }
        Vector3 scl = animationParent.transform.localScale;
    }

    /// <summary>
    /// Maps this object's position through viewport space from myCamera to targetCamera. The
    /// Vector2 drops the viewport z, so the point is taken at distance 0 from targetCamera.
    /// </summary>
    public Vector3 GetWorldPosFromTargetCamera() {
        Vector2 viewportPos = myCamera.WorldToViewportPoint(transform.position);
        return targetCamera.ViewportToWorldPoint(viewportPos);
    }

    public void StratFurnitureAnimation(CatManager cat) {
        playingCat = cat;
    }

    public void FinishFurnitureAnimation() {
        playingCat = null;
    }

    /// <summary>
    /// Only masters with aniNo 2 play the tap state; the sound call runs for every tap.
    /// </summary>
    public void FurnitureTap() {
        // 家具をタップしたことによるアニメーション再生
        if (furnitureAnimation != null && mstBuilding.aniNo == 2) {
            furnitureAnimation.PlayAnimation("tap");
        }
        PlaySound();
    }

    /// <summary>
    /// SpriteInitialize
    /// </summary>
    private void InitSpriteRenderer() {
        if (furnitureAnimation != null) {
            Destroy(furnitureAnimation.gameObject);
            furnitureAnimation = null;
        }

        string animationFile = "Animation/Building_" + mstBuilding.id.ToString();
        GameObject animation = null;
        if (!string.IsNullOrEmpty(animationFile)) {
            animation = Instantiate(Resources.Load(animationFile)) as GameObject;
            animation.SetActive(true);
            animation.transform.SetParent(transform, false);
        }

        if (animation != null) {
            furnitureAnimation = animation.GetComponent<FurnitureAnimation>();
            if (furnitureAnimation != null) {
                furnitureAnimation.transform.parent = animationParent != null ? animationParent.transform : transform;
                furnitureAnimation.transform.localScale = Vector3.one;
                furnitureAnimation.transform.localEulerAngles = Vector3.zero;
                furnitureAnimation.transform.localPosition = Vector3.zero;

                stationaryMove.SetSpriterendererList(furnitureAnimation.GetSpriteRendererList());
                stationaryMove.SetSortingGroup(furnitureAnimation.GetSortingGroup());
                stationaryMove.TileCheck(false);
            }
        } 
    }

    /// <summary>
    /// サウンド再生
    /// </summary>
    void PlaySound() {
    }
}
