/*
 * Runs the contest stage screen. Start loads the contest, falling back to master contest 1, hands
 * it to the theme window and sets up the share button. ClickDecision checks the theme window's
 * selections before swapping the footer for the capture button. ClickCapture starts UpdateCapture,
 * which grabs the screen into captureImage and then chains UpdateFlash to open the capture result
 * window; isCapture blocks overlapping captures until the flash ends. ClickCaptureShareButton
 * posts that image and grants a pad point while the saved share count is under the master limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContestStageManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the value outlives scene loads; this class only reads it and passes it, with
    /// isFriend, to the result window.
    /// </summary>
    public static FriendWindow.TblUserProfileDto profile;
    public static bool isFriend;
    /// <summary>
    /// Null means no contest has been set; Start then loads master contest 1 and keeps it in this
    /// static field.
    /// </summary>
    public static MstContest mstContest = null;

    [SerializeField]
    ContestStageThemeWindow themeWindow;

    [SerializeField]
    ContestTutorial contestTutorial;

    [SerializeField]
    Window footer;
    [SerializeField]
    Window notEnough;
    [SerializeField]
    Window notEnough2;

    [SerializeField]
    Window captureButton;
    [SerializeField]
    Window captureResultWindow;
    [SerializeField]
    RawImage captureImage;
    [SerializeField]
    GameObject flashObject;
    [SerializeField]
    GameObject shareObject;
    /// <summary>
    /// True from ClickCapture until UpdateFlash ends, so a second tap cannot start an overlapping
    /// capture.
    /// </summary>
    bool isCapture;

    [SerializeField]
    ContestStageResultWindow resultWindow;

    [SerializeField]
    GameObject captureShareButton;
    [SerializeField]
    GameObject captureShareRewardObject;
    /// <summary>
    /// Static counter that cycles 0, 1, 0, … to alternate between the two share texts, even across
    /// visits to the screen.
    /// </summary>
    static int captureShareIdx;

    [SerializeField]
    HelpWindow helpWindow;

    void Start()
    {
        // Must run before the static SetData: Initialize registers the tutorial instance, and
        // without one SetData returns false.
        contestTutorial.Initialize();
        ContestTutorial.SetData(ContestTutorial.Phase.StartContest);

        if (mstContest == null)
        {
            mstContest = MstData.GetMstContest(1);
        }
        themeWindow.Initialize(mstContest);

        InitializeShareButton();
    }

    public void ClickDecision()
    {
        // Every slot must be filled: at least mstContest.cat cats, at least mstContest.building
        // buildings, and a wall and a floor. E.g. with cat = 3 and two cats chosen, both warning
        // windows open and nothing else changes.
        if (themeWindow.selectCatList.Count < mstContest.cat
           || themeWindow.selectBuildingList.Count < mstContest.building
           || themeWindow.selectWall == null
           || themeWindow.selectFloor == null
        )
        {
            notEnough.openFlag = true;
            notEnough2.openFlag = true;
            return;
        }

        footer.openFlag = false;
        captureButton.openFlag = true;
        themeWindow.openFlag = false;

        ContestTutorial.SetData(ContestTutorial.Phase.CaptureExecute);
    }

    public void ClickCapture()
    {
        // Ignored while the not-enough warning is open or a capture is still running.
        if (notEnough.openFlag || isCapture) return;

        isCapture = true;
        StartCoroutine(UpdateCapture());
    }

    IEnumerator UpdateCapture()
    {
        captureButton.Close(Window.AnimType.None);

        // Shows the share overlay and hides the tutorial so the screenshot includes the first and
        // leaves out the second; both are restored right after the capture.
        shareObject.SetActive(true);
        contestTutorial.gameObject.SetActive(false);

        if (captureImage.texture != null)
        {
            // Textures made at runtime are not freed automatically, so the previous capture is
            // destroyed before it is replaced.
            Destroy(captureImage.texture);
        }

        // Waits until the frame has finished rendering, with the capture button already hidden, so
        // the capture reads a complete frame.
        yield return new WaitForEndOfFrame();
        captureImage.texture = ScreenShotManager.Capture();

        captureButton.Open(Window.AnimType.None);

        shareObject.SetActive(false);
        contestTutorial.gameObject.SetActive(true);

        StartCoroutine(UpdateFlash());
    }

    IEnumerator UpdateFlash()
    {
        SoundManager.PlaySe("WakeUp");
        // Disabling and then enabling restarts the flash object even if it is still active from
        // the previous capture.
        flashObject.SetActive(false);
        flashObject.SetActive(true);

        yield return new WaitForSeconds(0.17f);

        // The button reopened by UpdateCapture is closed again after 0.17 s, once the flash has
        // played; isCapture is cleared only at this point.
        captureButton.Close(Window.AnimType.None);
        captureResultWindow.openFlag = true;

        ContestTutorial.SetData(ContestTutorial.Phase.CaptureDescription);
        isCapture = false;
    }

    public void ClickRetake()
    {
        captureResultWindow.openFlag = false;
        captureButton.openFlag = true;
    }

    public void ClickBack()
    {
        captureButton.openFlag = false;
        footer.openFlag = true;
    }

    public void ClickResult()
    {
        resultWindow.Open(mstContest, MstData.GetElementBonus(mstContest.category), profile, isFriend, themeWindow.selectCatList, themeWindow.selectBuildingList, themeWindow.selectWall, themeWindow.selectFloor);
    }

    void InitializeShareButton()
    {
        // Sharing is offered only when MainManager has a twitterController. The reward marker
        // shows while the saved reward count is below the limit.
        captureShareButton.SetActive(MainManager.Instance.twitterController != null);
        captureShareRewardObject.SetActive(SaveData.Instance.shareContestCaptureRewardCount < MstData.ShareContestCaptureRewardLimit);
    }

    public void ClickCaptureShareButton()
    {
        ShareResultWindow.StartShare();

        // Casts captureImage's texture to Texture2D, the type ScreenShotManager.Capture stores
        // there, so a capture must already have been taken.
        var data = ((Texture2D)captureImage.texture).EncodeToPNG();
        // The text key alternates: with idx 0 it sends "s7_1", and the next share sends "s7_2".
        // The index advances below as soon as the request is made, whatever the outcome.
        MainManager.Instance.TweetImage
        (
            Localization.GetText("s7_" + (captureShareIdx + 1)),
            data,
            () =>
            {
                print("成功");
                ShareResultWindow.Success(() =>
                {
                    bool isGetReward = false;
                    // A reward needs the count below the limit and the marker still visible. The
                    // count itself grows on every successful share, rewarded or not, and the
                    // marker is then hidden.
                    if (SaveData.Instance.shareContestCaptureRewardCount < MstData.ShareContestCaptureRewardLimit && captureShareRewardObject.activeSelf)
                    {
                        SaveData.Instance.padPoint ++;
                        GetPadPointWindow.Open(1);
                        isGetReward = true;
                    }
                    SaveData.Instance.shareContestCaptureRewardCount ++;
                    MainManager.Instance.SendShareHst(7, SaveData.Instance.shareContestCaptureRewardCount, 1, isGetReward);
                    captureShareRewardObject.SetActive(false);
                });
            },
            () =>
            {
                print("失敗");
                ShareResultWindow.Failed(null);
            }
        );
        captureShareIdx = (captureShareIdx + 1) % 2;
    }

    public void ClickReturn()
    {
        SceneChange.Curtain("ContestSelect");
    }

    public void OpenHelp()
    {
        helpWindow.ClickNode(12);
    }
}
