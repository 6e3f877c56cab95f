/*
 * Moving and draw order of a piece of furniture; it sits on the FurnitureManager's object and gets
 * its touches from TouchManager. A long press picks the piece up (catchFlag, NowStationaryMove,
 * which also switches the cats' colliders off); it follows the finger and is put down where the
 * finger leaves, which saves its position. A tap plays the furniture's tap animation, a second tap
 * within 0.5 s flips it. SetStationary(true) holds a new piece the same way until the next touch
 * puts it down, and only then counts it as placed (CreateFurniture.AddFurnitureNum).
 * TileCheck orders renderers by height: lower on the screen is drawn in front.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class StationaryMove : MonoBehaviour
{
    // つかんでいる家具
    public static StationaryMove NowStationaryMove;

    const float CatchLimit = 0.5f;     // つかむまでの長押し時間
    const float DoubleTapTime = 0.5f;  // 反転する2回目のタップまでの時間
    const int FrontOrder = 10000;      // つかんでいる物
    const int BottomOrder = -10000;    // 床に敷く物

    [SerializeField]
    FurnitureManager furnitureManager;
    [SerializeField]
    CreateFurniture createFurniture;
    [SerializeField]
    Camera touchCamera;

    public bool bottom;                 // 床に敷く物(常に奥)
    public bool catchFlag;              // つかまれているか
    public int furnitureSortingOrder;   // 並び順(この家具で遊ぶ猫も使う)

    List<SpriteRenderer> spriteRendererList;
    SortingGroup sortingGroup;
    bool isNew;         // 置いたら配置数に加える
    bool isHold;        // 指で持っている
    bool isTap;
    float touchTime;
    float lastTapTime = -1f;

    public void SetSpriterendererList(List<SpriteRenderer> list)
    {
        spriteRendererList = list;
    }

    public void SetSortingGroup(SortingGroup group)
    {
        sortingGroup = group;
    }

    /// <summary>新しく出した家具を次のタッチで置くまで持つ</summary>
    public void SetStationary(bool flag)
    {
        isNew = flag;
        catchFlag = flag;
        isHold = false;
        NowStationaryMove = flag ? this : null;
    }

    /// <summary>箱にしまう</summary>
    public void BoxWork()
    {
        if (NowStationaryMove == this) NowStationaryMove = null;
        if (furnitureManager.playingCat != null) furnitureManager.playingCat.CancelFurnitureAnimation();
        furnitureManager.UpdateUseFlag(UseFlag.Get);
        Destroy(furnitureManager.gameObject);
    }

    public void TileCheck(bool front)
    {
        TileCheck(furnitureManager.gameObject, spriteRendererList, null, sortingGroup, this, catchFlag, bottom, front);
    }

    /// <summary>
    /// 位置から並び順を決める(下にあるほど手前)。つかんでいる物は最前、床に敷く物は最奥。
    /// </summary>
    public static void TileCheck(GameObject target, List<SpriteRenderer> spriteRendererList, SpriteRenderer spriteRenderer, SortingGroup sortingGroup, StationaryMove stationaryMove, bool catchFlag, bool bottom, bool front)
    {
        int order = (catchFlag || front) ? FrontOrder : bottom ? BottomOrder : -Mathf.RoundToInt(target.transform.localPosition.y);
        if (sortingGroup != null)
        {
            sortingGroup.sortingOrder = order;
        }
        else if (spriteRendererList != null)
        {
            for (int i = 0; i < spriteRendererList.Count; i++) spriteRendererList[i].sortingOrder = order;
        }
        if (spriteRenderer != null) spriteRenderer.sortingOrder = order;
        if (stationaryMove != null) stationaryMove.furnitureSortingOrder = order;
    }

    void Update()
    {
        if (!catchFlag) return;

        bool isTouch = Input.touchCount > 0;
        if (!isTouch && !Input.GetMouseButton(0))
        {
            if (isHold) Put();
            return;
        }

        // 指に付いていき、離れたら置く
        Vector3 pos = touchCamera.ScreenToWorldPoint(isTouch ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);
        Transform t = furnitureManager.transform;
        pos = t.parent.InverseTransformPoint(pos);
        pos.z = t.localPosition.z;
        t.localPosition = pos;
        isHold = true;
        if (isTouch ? Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled : Input.GetMouseButtonUp(0))
        {
            Put();
        }
    }

    void Put()
    {
        catchFlag = false;
        isHold = false;
        if (NowStationaryMove == this) NowStationaryMove = null;
        if (isNew)
        {
            isNew = false;
            createFurniture.AddFurnitureNum(furnitureManager);
        }
        furnitureManager.UpdatePositionDatabase();
        TileCheck(false);
    }

    void TouchEventDown()
    {
        touchTime = 0f;
        isTap = !catchFlag && NowStationaryMove == null;
    }

    void TouchEventStationary()
    {
        if (!isTap) return;

        touchTime += Time.deltaTime;
        if (touchTime >= CatchLimit && !FriendWindow.IsVisit)
        {
            // つかむ(遊んでいる猫は中断)
            isTap = false;
            if (furnitureManager.playingCat != null) furnitureManager.playingCat.CancelFurnitureAnimation();
            catchFlag = true;
            isHold = true;
            NowStationaryMove = this;
            TileCheck(false);
        }
    }

    void TouchEventUp()
    {
        if (!isTap || touchTime >= CatchLimit) return;
        isTap = false;

        if (Time.time - lastTapTime <= DoubleTapTime)
        {
            // 反転して保存
            furnitureManager.UpdateReverce();
            furnitureManager.UpdatePositionDatabase();
            lastTapTime = -1f;
        }
        else
        {
            furnitureManager.FurnitureTap();
            lastTapTime = Time.time;
        }
    }
}
