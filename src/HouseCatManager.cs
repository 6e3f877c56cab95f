/*
 * Turns a tap on a single, non-visiting cat into stroking while the player's life is above zero.
 * The down event starts the stroke motion and the gauge, and move, stationary and up events are
 * suppressed for such cats. In any other case each event falls through to CatManager.
 */
using UnityEngine;

public class HouseCatManager : CatManager {
    [SerializeField]
    CatStrokeGauge catStrokeGauge;

    protected override void TouchEventDown() {
        if (!visitMode && userCat != null && userCat.mix == (int)CouplingType.Single && SaveData.Instance.life > 0) {
            // Stroking is refused when CheckStroke reports true or another active non-couple cat
            // already has its touch down.
            if (CheckStroke() || CheckTouchDownAll(this)) {
                return;
            }
            touchDownFlag = true;
            ChangeMotion(MotionType.CharmStroke);
            catStrokeGauge.TouchDown(this);
        } else {
            base.TouchEventDown();
        }
    }

    protected override void TouchEventMove() {
        if (visitMode || userCat == null || userCat.mix != (int)CouplingType.Single || SaveData.Instance.life <= 0) {
            base.TouchEventMove();
        }
    }

    protected override void TouchEventStationary() {
        if (visitMode || userCat == null || userCat.mix != (int)CouplingType.Single || SaveData.Instance.life <= 0) {
            base.TouchEventStationary();
        }
    }

    protected override void TouchEventUp() {
        if (visitMode || userCat == null || userCat.mix != (int)CouplingType.Single || SaveData.Instance.life <= 0) {
            base.TouchEventUp();
        }
    }

    /// <summary>
    /// Clears the touch flag so other cats can be stroked again, then leaves the stationary state.
    /// </summary>
    public void FinishStroke() {
        touchDownFlag = false;
        CancelStationary(true);
    }

    /// <summary>
    /// True if any other active cat in the shared list, couples excluded, has touchDownFlag set;
    /// false for a null or empty list.
    /// </summary>
    public bool CheckTouchDownAll(CatManager cat) {
        if (catManagerList == null) {
            return false;
        }
        for (int i = 0; i < catManagerList.Count; i++) {
            if (catManagerList[i].gameObject.activeInHierarchy &&
                catManagerList[i].touchDownFlag &&
                catManagerList[i].userCat.mix != (int)CouplingType.Couple &&
                catManagerList[i] != cat) {
                return true;
            }
        }
        return false;
    }
}
