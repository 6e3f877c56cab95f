/*
 * Builds and clears the placed furniture and the wall and floor of one room from user building
 * records filtered by the serialized useFlag. Initialize clones the hidden buildingBase template
 * once per non-interior record through Create, and swaps wall or floor sprites for interior
 * records. Interior changes go through a preview cycle: SetBack stores the previous sprite and
 * sets the static ChangingType, then CancelBack restores it or FinishBack commits it. With
 * isContest set, additions, removals and background choices are reported to contestThemeWindow
 * instead of being written to the player's records.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateFurniture : MonoBehaviour {
    [SerializeField]
    UseFlag useFlag;
    [SerializeField]
    FurnitureManager buildingBase;
    /// <summary>
    /// Furniture currently counted in this room; only AddFurnitureNum adds to it, and
    /// DeleteFurniture and DeleteAllFurniture remove from it.
    /// </summary>
    List<FurnitureManager> furnitureList = new List<FurnitureManager>();

    /// <summary>
    /// Bounds for GetContestRandomPos: x is drawn between leftTopLimit.x and rightBottomLimit.x, y
    /// between rightBottomLimit.y and leftTopLimit.y.
    /// </summary>
    [SerializeField]
    Vector2 leftTopLimit = Vector2.zero;
    [SerializeField]
    Vector2 rightBottomLimit = Vector2.zero;

    [SerializeField]
    SpriteRenderer wallSpriteRenderer;
    [SerializeField]
    SpriteRenderer floorSpriteRenderer;
    /// <summary>
    /// Captured in Start before any interior is applied; DeleteBack restores these when a wall or
    /// floor is removed.
    /// </summary>
    Sprite defaultWallSprite;
    Sprite defaultFloorSprite;
    /// <summary>
    /// The interior id is appended to this prefix, e.g. id 12 loads Sprite/Interior/building_12.
    /// </summary>
    const string InteriorSpritePath = "Sprite/Interior/building_";

    /// <summary>
    /// Interior chosen by the last SetBack, read later by FinishBack and FinishBackContest.
    /// </summary>
    MstBuilding mstBuilding;
    /// <summary>
    /// Sprite that SetBack replaced, kept so CancelBack can put it back.
    /// </summary>
    Sprite workSprite;

    [Header("コンテスト")]
    [SerializeField]
    bool isContest;
    public ContestStageThemeWindow contestThemeWindow;

    /// <summary>
    /// Resets the shared preview state, records the default wall and floor sprites and hides the
    /// template so only its clones are visible.
    /// </summary>
    void Start() {
        ChangingType = 0;
        defaultWallSprite = wallSpriteRenderer.sprite;
        defaultFloorSprite = floorSpriteRenderer.sprite;
        buildingBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// isVisit selects the source: the player's own save records, or the friend house data made of
    /// its toy, furniture and interior lists combined.
    /// </summary>
    public void Initialize(bool isVisit) {
        furnitureList.Clear();
        List<UserBuildingData> userBuildingDatas = null;
        if (!isVisit) {
            userBuildingDatas = SaveData.Instance.UserBuilding.data;
        } else {
            userBuildingDatas = new List<UserBuildingData>();
            userBuildingDatas.AddRange(FriendWindow.houseJson.toyList);
            userBuildingDatas.AddRange(FriendWindow.houseJson.furnitureList);
            userBuildingDatas.AddRange(FriendWindow.houseJson.interiorList);
        }
        // After sorting, the master record below is fetched only when itemNo differs from the
        // previous record's, so consecutive records of the same item share one lookup.
        userBuildingDatas.Sort(UserBuildingData.CompareSort);
        MstBuilding mstBuilding = null;
        // The template is switched on only for the length of the loop and hidden again after it.
        buildingBase.gameObject.SetActive(true);
        for (int i = 0, max = userBuildingDatas.Count; i < max; i++) {
            // Records placed somewhere other than this room's useFlag are skipped, and so are
            // records with no master entry.
            if (userBuildingDatas[i].useFlag != (int)(useFlag)) { continue; }
            if (mstBuilding == null || mstBuilding.id != userBuildingDatas[i].itemNo) {
                mstBuilding = MstData.GetMstBuilding(userBuildingDatas[i].itemNo);
            }
            if (mstBuilding == null) { continue; }
            // Interior records only swap sprites: type 1 is wall, type 2 floor, other types change
            // nothing. If several records apply, the last one in sorted order wins.
            if (mstBuilding.category == (int)BuildingCategory.Interior) {
                // 内装
                if (mstBuilding.type == 1) {
                    // 壁
                    wallSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
                } else if (mstBuilding.type == 2) {
                    // 床
                    floorSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
                }
            } else {
                // 生成
                Create(mstBuilding, userBuildingDatas[i], true);
            }
        }
        buildingBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clones the template under the template's parent. With isInitialize, the piece is placed at
    /// its saved coordinates, or at a random point inside the contest limits when isRecomend is
    /// set, and is counted in furnitureList. Without it, the piece is put into stationary mode and
    /// is not counted here.
    /// </summary>
    public void Create(MstBuilding mstBuilding, UserBuildingData userBuildingData, bool isInitialize, bool isRecomend = false) {
        FurnitureManager furnitureManager = Instantiate<FurnitureManager>(buildingBase);
        furnitureManager.transform.SetParent(buildingBase.transform.parent, false);
        furnitureManager.gameObject.SetActive(true);
        furnitureManager.Initialize(mstBuilding, userBuildingData);
        if (isInitialize) {
            if (!isRecomend) {
                furnitureManager.UpdatePositionFromDatabase();
            } else {
                furnitureManager.transform.SetLocalPosition(GetContestRandomPos());
            }
            AddFurnitureNum(furnitureManager);
        } else {
            furnitureManager.stationaryMove.SetStationary(true);
        }
        furnitureManager.stationaryMove.TileCheck(false);
    }

    /// <summary>
    /// Counts a piece as placed; in contest mode it is also reported to the theme window as a
    /// selected building.
    /// </summary>
    public void AddFurnitureNum(FurnitureManager furnitureManager) {
        furnitureList.Add(furnitureManager);
        if (isContest) {
            AddFurniture(furnitureManager);
        }
    }

    /// <summary>
    /// Interior categories are handed to DeleteBack. Otherwise the list is searched from the end
    /// for the entry holding this same master and save record; BoxWork is called on it and it is
    /// dropped. Only the first match is removed, and nothing happens when none matches.
    /// </summary>
    public void DeleteFurniture(MstBuilding mstBuilding, UserBuildingData userBuilding) {
        if (mstBuilding.category >= (int)BuildingCategory.Interior) {
            // 内装であれば呼び出す
            DeleteBack(mstBuilding, userBuilding);
            return;
        }
        for (int i = furnitureList.Count - 1; i >= 0; i--) {
            if (furnitureList[i].mstBuilding == mstBuilding && furnitureList[i].useItem == userBuilding) {
                furnitureList[i].stationaryMove.BoxWork();
                furnitureList.RemoveAt(i);
                if (isContest) {
                    // コンテスト用
                    contestThemeWindow.RemoveSelectBuilding(mstBuilding, userBuilding);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Resets, through DeleteBack, each of the player's records whose itemNo equals the theme
    /// window's selected wall or floor id; with nothing selected nothing changes.
    /// </summary>
    void DeleteBacks() {
        List<UserBuildingData> datas = SaveData.Instance.UserBuilding.data;
        for (int i = 0, max = datas.Count; i < max; i++) {
            if ((contestThemeWindow.selectWall != null && contestThemeWindow.selectWall.id == datas[i].itemNo) ||
            (contestThemeWindow.selectFloor != null && contestThemeWindow.selectFloor.id == datas[i].itemNo)) {
                MstBuilding mstBuilding = MstData.GetMstBuilding(datas[i].itemNo);
                DeleteBack(mstBuilding, datas[i]);
            }
        }
    }

    /// <summary>
    /// 内装のみに使える
    /// </summary>
    public void DeleteBack(MstBuilding mstBuilding, UserBuildingData userBuilding) {
        // Non-interior masters are ignored. The surface goes back to the sprite captured in Start.
        if (mstBuilding.category != (int)BuildingCategory.Interior) {
            return;
        }
        if (mstBuilding.type == 1) {
            // 壁
            wallSpriteRenderer.sprite = defaultWallSprite;
        } else if (mstBuilding.type == 2) {
            // 床
            floorSpriteRenderer.sprite = defaultFloorSprite;
        }
        // Outside contest the record returns to inventory, with no save call here; in contest the
        // window's slot for this type is cleared with null.
        if (!isContest) {
            // お家以外ではセーブを使わない
            userBuilding.useFlag = (int)UseFlag.Inventory;
        } else {
            // コンテスト用
            contestThemeWindow.UpdateBack(null, mstBuilding.type);
        }
    }

    public void DeleteAllFurniture() {
        // Walking backwards lets RemoveAt drop entries without skipping any; every piece gets
        // BoxWork before removal.
        for (int i = furnitureList.Count - 1; i >= 0; i--) {
            furnitureList[i].stationaryMove.BoxWork();
            furnitureList.RemoveAt(i);
        }
        DeleteBacks();
        if (isContest) {
            contestThemeWindow.ClearSelectBuilding();
        }
    }

    /// <summary>
    /// Preview state shared by all instances: 0 means none, 1 a wall and 2 a floor preview, copied
    /// from mstBuilding.type in SetBack. Another type still becomes ChangingType, but
    /// IsChangingBack stays false for it.
    /// </summary>
    public static int ChangingType { get; private set; }
    public static bool IsChangingBack { get { return ChangingType == 1 || ChangingType == 2; } }

    /// <summary>
    /// Starts a preview by remembering the master and the sprite currently on the affected surface,
    /// then showing the candidate. CancelBack or FinishBack ends it; both reset ChangingType to 0.
    /// </summary>
    public void SetBack(MstBuilding mstBuilding) {
        if (mstBuilding.category != (int)BuildingCategory.Interior) {
            return;
        }
        this.mstBuilding = mstBuilding;
        ChangingType = mstBuilding.type;
        if (mstBuilding.type == 1) {
            // 壁
            workSprite = wallSpriteRenderer.sprite;
            wallSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
        } else if (mstBuilding.type == 2) {
            // 床
            workSprite = floorSpriteRenderer.sprite;
            floorSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
        }
    }

    /// <summary>
    /// Restores whichever surface the preview changed; with no preview active only the reset
    /// happens.
    /// </summary>
    public void CancelBack() {
        if (ChangingType == 1) {
            wallSpriteRenderer.sprite = workSprite;
        } else if (ChangingType == 2) {
            floorSpriteRenderer.sprite = workSprite;
        }
        ChangingType = 0;
    }

    /// <summary>
    /// Commits the preview. Records are sorted by itemNo, then identity. The first record with this
    /// room's useFlag that is an interior of type ChangingType is returned to inventory, so at most
    /// one old wall or floor is released.
    /// </summary>
    public void FinishBack() {
        if (isContest) {
            FinishBackContest();
            return;
        }
        List<UserBuildingData> datas = SaveData.Instance.UserBuilding.data;
        datas.Sort((UserBuildingData a, UserBuildingData b) => {
            if (a.itemNo < b.itemNo) {
                return -1;
            }
            if (a.itemNo > b.itemNo) {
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
        MstBuilding mstBuilding = null;
        for (int i = 0, max = datas.Count; i < max; i++) {
            if (datas[i].useFlag != (int)(useFlag)) { continue; }
            if (mstBuilding == null || mstBuilding.id != datas[i].itemNo) {
                mstBuilding = MstData.GetMstBuilding(datas[i].itemNo);
            }
            if (mstBuilding.category == (int)BuildingCategory.Interior && mstBuilding.type == ChangingType) {
                datas[i].useFlag = (int)UseFlag.Inventory;
                break;
            }
        }

        // this.mstBuilding is the one stored by SetBack, not the loop's local; an unused record of
        // it is taken from SaveData and marked as placed in this room.
        UserBuildingData buildingData = SaveData.Instance.GetUnusedBuildingData(this.mstBuilding.id);
        buildingData.useFlag = (int)(useFlag);
        ChangingType = 0;
    }

    /// <summary>
    /// In contest mode the choice and its type only go to the theme window; no save record is
    /// touched.
    /// </summary>
    private void FinishBackContest() {
        contestThemeWindow.UpdateBack(mstBuilding, ChangingType);
        ChangingType = 0;
    }

    private void AddFurniture(FurnitureManager furnitureManager) {
        // コンテスト用
        contestThemeWindow.AddSelectBuilding(furnitureManager.mstBuilding, furnitureManager.useItem);
    }

    /// <summary>
    /// Shows an interior at once without preview state: ChangingType, workSprite and the stored
    /// master stay as they were.
    /// </summary>
    public void SetBackForce(MstBuilding mstBuilding) {
        if (mstBuilding.category != (int)BuildingCategory.Interior) {
            return;
        }
        if (mstBuilding.type == 1) {
            // 壁
            wallSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
        } else if (mstBuilding.type == 2) {
            // 床
            floorSpriteRenderer.sprite = Resources.Load<Sprite>(InteriorSpritePath + mstBuilding.id.ToString());
        }
    }

    /// <summary>
    /// Float Random.Range includes both ends, e.g. limits (-100, 50) and (100, -50) give x in
    /// [-100, 100] and y in [-50, 50].
    /// </summary>
    Vector3 GetContestRandomPos() {
        return new Vector3(
            Random.Range(leftTopLimit.x, rightBottomLimit.x),
            Random.Range(rightBottomLimit.y, leftTopLimit.y)
        );
    }
}
