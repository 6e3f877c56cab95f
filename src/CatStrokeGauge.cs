/*
 * Runs the stroke mini-game on a house cat. TouchDown starts a charge phase, in which a gauge
 * follows the cat and fills while a finger stays down for two seconds; releasing early ends with
 * the smallest reward. A full gauge switches to a swipe phase and shows an arrow in a random
 * direction at the touch point. Releasing then judges the swipe against the arrow, and running out
 * of swipe time ends with the middle reward. Every ending adds experience capped at the last
 * level's exp, floats a text, checks for a charm increase, spends one life and tells the cat the
 * stroke is over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CatStrokeGauge : MonoBehaviour
{
    /// <summary>
    /// TouchDown sets this and every stroke ending clears it. While it is set, further TouchDown
    /// calls are ignored and Update runs the phases.
    /// </summary>
    private bool isUse = false;
    private HouseCatManager catManager = null;

    #region SerializeField
    [SerializeField]
    FollowObject followObject = null;
    [SerializeField]
    GameObject gaugeObject = null;
    [SerializeField]
    Image gaugeImage = null;
    [SerializeField]
    GameObject arrowObject = null;
    [SerializeField]
    Text expText = null;
    #endregion
    Coroutine coroutine = null;

    public enum Phase
    {
        None = 0,
        Charge,      //溜め
        Swipe,       //なでる
    }

    Phase phase = Phase.None;

    /// <summary>
    /// ブラシの向き
    /// </summary>
    public enum Direction
    {
        Up = 0,
        Left,
        Down,
        Right,
        Max,
    }

    /// <summary>
    /// Max also serves as the count of real directions for Random.Range and as the value before any
    /// swipe starts.
    /// </summary>
    Direction direction = Direction.Max;

    Vector3 startPos = Vector3.zero;
    Vector3 touchPos = Vector3.zero;
    Touch touch = new Touch();

    /// <summary>
    /// 猫の最大経験値
    /// </summary>
    int maxExp = 0;

    /// <summary>
    /// チャージ時間
    /// </summary>
    const float chargeTime = 2f;
    /// <summary>
    /// Seconds held so far. The gauge fill is chargeCount / chargeTime, so 1 s of holding shows
    /// 0.5.
    /// </summary>
    float chargeCount = 0f;

    /// <summary>
    /// 制限時間
    /// </summary>
    const float swipeTime = 5f;
    /// <summary>
    /// Seconds since the swipe phase began. Outside the tutorial, reaching swipeTime (5 s) ends the
    /// stroke as Good.
    /// </summary>
    float swipeCount = 0f;

    /// <summary>
    /// 必要なスワイプの長さ
    /// </summary>
    const float needLength = 100f;

    /// <summary>
    /// Turns screen positions into world and local positions for the arrow and for swipe length, so
    /// needLength is measured in this camera's local units, not pixels.
    /// </summary>
    [SerializeField]
    Camera uiCamera = null;

    /// <summary>
    /// 一般
    /// </summary>
    const int normalExp = 1;
    /// <summary>
    /// 上手
    /// </summary>
    const int goodExp = 2;
    /// <summary>
    /// 大上手
    /// </summary>
    const int excelentExp = 3;

    [SerializeField]
    CatCharmUpWindow charmUpWindow = null;

    /// <summary>
    /// 開始時
    /// </summary>
    void Start()
    {
        // The last level row's exp becomes the experience cap that AddExp enforces.
        MstLevel mstLevel = MstData.GetLastMstLevel();
        maxExp = mstLevel.exp;
    }

    /// <summary>
    /// 指押下を検知
    /// </summary>
    public void TouchDown(HouseCatManager cat)
    {
        if (isUse) return;

        isUse = true;
        catManager = cat;

        phase = Phase.Charge;
        chargeCount = 0f;
        swipeCount = 0f;

        Debug.Log("TouchDown");

        //猫に追従
        followObject.targetTrans = catManager.transform;

        gaugeObject.SetActive(true);
        gaugeImage.fillAmount = 0f;

        arrowObject.SetActive(false);

        // The floating text from a previous stroke may still be animating, so it is stopped and
        // hidden before the new stroke starts.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;

            expText.gameObject.SetActive(false);
        }

        MainTutorial.SetData(MainTutorial.Phase.StrokeStationary);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (!isUse) return;

        // When this object sits right of its parent's origin, the gauge goes 100 units to its
        // left; otherwise it goes 100 units to its right.
        if (transform.localPosition.x > 0)
        {
            gaugeObject.transform.SetLocalPositionX(-100f);
        }
        else
        {
            gaugeObject.transform.SetLocalPositionX(100);
        }

        // With no touch at all, the finger counts as lifted, and a touch in the Ended or Canceled
        // phase does too. touchPos keeps the last seen position, which the swipe judge uses after
        // release.
        bool isEnd = true;
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);

            touchPos = touch.position;
            isEnd = false;

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                isEnd = true;
            }
        }

        switch (phase)
        {
            case Phase.Charge:
                {
                    UpdateCharge(isEnd);
                    break;
                }
            case Phase.Swipe:
                {
                    UpdateSwipe(isEnd);
                    break;
                }
        }
    }

    /// <summary>
    /// チャージフェーズ
    /// </summary>
    void UpdateCharge(bool isEnd)
    {
        // Outside the tutorial, lifting the finger before the gauge fills ends the stroke with the
        // normal reward. In the tutorial the release is ignored and the count just pauses.
        if (isEnd && !MainTutorial.IsTutorial)
        {
            //ゲージが満たされていない状態で指を離した
            Nomal();

            isUse = false;
            return;
        }

        if (!isEnd)
        {
            //チャージ中
            chargeCount += Time.deltaTime;
        }

        if (chargeCount >= chargeTime)
        {
            //チャージ完了
            gaugeImage.fillAmount = 1f;

            phase = Phase.Swipe;
            // The swipe starts at the touch position from the frame the gauge fills, and the arrow
            // is drawn at that point.
            touch = Input.GetTouch(0);
            startPos = touch.position;

            // Random.Range with int bounds excludes the upper bound, so this picks 0 to 3. The
            // arrow turns 90 degrees per step about Z: Up 0, Left 90, Down 180, Right 270.
            direction = (Direction)Random.Range(0, (int)Direction.Max);
            Debug.Log(direction);

            arrowObject.SetActive(true);
            arrowObject.transform.SetLocalEulerAnglesZ((int)direction * 90f);

            Vector3 pos = uiCamera.ScreenToWorldPoint(startPos);
            pos = arrowObject.transform.parent.InverseTransformPoint(pos);
            arrowObject.transform.SetLocalPosition(pos);

            MainTutorial.SetData(MainTutorial.Phase.StrokeRelease);
        }
        else
        {
            gaugeImage.fillAmount = chargeCount / chargeTime;
        }
    }

    /// <summary>
    /// スワイプフェーズ
    /// </summary>
    void UpdateSwipe(bool isEnd)
    {
        if (isEnd)
        {
            //カーソルを離す

            bool judge = false;
            // Both points go through the same camera conversion, so their difference is a
            // local-space swipe vector. A vector shorter than needLength leaves judge false, which
            // gives the Good reward.
            Vector3 swipeVector = ConvertToLocalPos(touchPos) - ConvertToLocalPos(startPos);
            if (swipeVector.magnitude >= needLength)
            {
                //スワイプの距離を満たしている
                float angle = Vector3.Angle(Vector3.up, swipeVector);

                // The angle from straight up sorts the swipe: within 45 degrees is up, 135 or more
                // is down, and in between the sign of x picks right or left. For example, (120,
                // 20) is about 81 degrees from up with x > 0, so it counts as Right.
                if (angle <= 45f)
                {
                    //上
                    judge = direction == Direction.Up;
                }
                else if (angle >= 135f)
                {
                    //下
                    judge = direction == Direction.Down;
                }
                else if (swipeVector.x > 0f)
                {
                    //右
                    judge = direction == Direction.Right;
                }
                else
                {
                    //左
                    judge = direction == Direction.Left;
                }
            }

            // A matching swipe, or any release during the tutorial, gives the top reward. A wrong
            // or short swipe gives the middle one.
            if (judge || MainTutorial.IsTutorial)
            {
                Excelent();
            }
            else
            {
                Good();
            }

            isUse = false;

            MainTutorial.SetData(MainTutorial.Phase.FinishStroke);
        }
        else
        {
            // During the tutorial the swipe has no time limit.
            if (MainTutorial.IsTutorial) return;

            swipeCount += Time.deltaTime;
            if (swipeCount >= swipeTime)
            {
                //制限時間を超えた

                Good();
                isUse = false;
            }
        }
    }

    /// <summary>
    /// Converts screen to world through the UI camera, then into the camera's own local space.
    /// </summary>
    Vector3 ConvertToLocalPos(Vector3 screenPos)
    {
        Vector3 pos = uiCamera.ScreenToWorldPoint(screenPos);
        return uiCamera.transform.InverseTransformPoint(pos);
    }

    void Nomal()
    {
        // The stroke value from before the addition is handed on, so the charm window can compare
        // the old and new values.
        int befor = catManager.userCat.stroke;

        AddExp(normalExp, befor);

        Debug.Log("Normal: " + befor.ToString() + " → " + catManager.userCat.stroke.ToString());

        Finish();
    }

    void Good()
    {
        int befor = catManager.userCat.stroke;

        AddExp(goodExp, befor);

        Debug.Log("Good: " + befor.ToString() + " → " + catManager.userCat.stroke.ToString());

        Finish();
    }

    void Excelent()
    {
        int befor = catManager.userCat.stroke;

        AddExp(excelentExp, befor);

        Debug.Log("Excelent: " + befor.ToString() + " → " + catManager.userCat.stroke.ToString());

        Finish();
    }

    void AddExp(int add, int before)
    {
        //猫の経験値を取得
        catManager.userCat.stroke += add;
        // Experience is clamped to maxExp. At the cap the popup shows MAX instead of the amount
        // added, even when part of it was cut off.
        if (catManager.userCat.stroke >= maxExp)
        {
            catManager.userCat.stroke = maxExp;
            expText.text = "MAX";
        }
        else
        {
            expText.text = "+" + add.ToString();
        }

        charmUpWindow.Check(catManager.userCat, before);

        // The handle is kept so the next TouchDown can stop this animation.
        coroutine = StartCoroutine(UpdateExpText());
    }

    /// <summary>
    /// Fades the text in over 0.25 s while it rises from y 25 to 50, holds for 0.5 s, fades out
    /// over 0.25 s while rising to 75, then hides it.
    /// </summary>
    IEnumerator UpdateExpText()
    {
        expText.gameObject.SetActive(true);

        //出現
        float animCount = 0f;
        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;

            expText.ChangeAlpha(Mathf.Lerp(0f, 1f, animCount / 0.25f));
            expText.transform.SetLocalPositionY(Mathf.Lerp(25f, 50f, animCount / 0.25f));

            yield return null;
        }

        expText.ChangeAlpha(1f);

        yield return new WaitForSeconds(0.5f);

        //消去
        animCount = 0f;
        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;

            expText.ChangeAlpha(Mathf.Lerp(1f, 0f, animCount / 0.25f));
            expText.transform.SetLocalPositionY(Mathf.Lerp(50f, 75f, animCount / 0.25f));

            yield return null;
        }

        expText.ChangeAlpha(0f);

        expText.gameObject.SetActive(false);
    }

    void Finish()
    {
        // Every finished stroke costs one life from the save data, whichever of the three rewards
        // it gave.
        --SaveData.Instance.life;

        catManager.FinishStroke();

        gaugeObject.SetActive(false);

        arrowObject.SetActive(false);
    }
}
