/*
 * Runs the studio's photo flow on top of ScreenShotManager. Capture hides the listed windows,
 * grabs a frame into tex, plays a flash and shows the result window. OK writes tex as a PNG named
 * by timestamp and grants capture rewards. The album lists the saved files four per page, with
 * detail, delete and share views. The latest capture (tex) is shared by save and capture-share,
 * and the selected album file (path) by delete and album-share. Each step also advances
 * StudioTutorial, which only moves forward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class StudioScreenShotManager : ScreenShotManager
{
    [Header("撮影")]
    [SerializeField]
    private Window[] closeWindows = null;
    [SerializeField]
    private Window captureWindow = null;
    [SerializeField]
    private GameObject flashObject = null;
    [SerializeField]
    private Window resultWindow = null;
    [SerializeField]
    private GameObject shareObject = null;
    [SerializeField]
    private RawImage captureImage = null;
    [SerializeField]
    private GameObject tutorialObject = null;
    /// <summary>
    /// The most recent captured frame. It is destroyed before the next capture, and save and
    /// capture-share both read it, so they need a capture first.
    /// </summary>
    private Texture2D tex = null;

    /// <summary>
    /// Set by ClickCapture and cleared only at the end of UpdateFlash, so taps during the whole
    /// capture and flash sequence are ignored.
    /// </summary>
    private bool isCapture = false;

    [Header("アルバム")]
    [SerializeField]
    private Window pictureListWindow = null;
    [SerializeField]
    private AlbumNode albumNodeBase = null;
    /// <summary>
    /// Pool of clones of albumNodeBase. It grows to the largest page shown and is reused across
    /// pages and reloads.
    /// </summary>
    private List<AlbumNode> albumNodeList = new List<AlbumNode>();
    [SerializeField]
    private Text pageText = null;
    [SerializeField]
    private GameObject prevButton = null;
    [SerializeField]
    private GameObject nextButton = null;
    private int currentPage = 0;
    private const int pageItemNum = 4;
    [SerializeField]
    private Window detailWindow = null;
    [SerializeField]
    private RawImage detailImage = null;
    /// <summary>
    /// Files in the capture folder whose path contains extension, rebuilt by OpenAlbum and
    /// ClickDelete.
    /// </summary>
    private List<string> pathList = new List<string>();
    [SerializeField]
    private Window deleteConfirmWindow = null;
    [SerializeField]
    private RawImage deleteImage = null;
    /// <summary>
    /// File chosen in the album, set by ClickAlbumNode or ClickAlbumDelete and read by ClickDelete
    /// and ClickAlbumShareButton.
    /// </summary>
    private string path = string.Empty;
    [SerializeField]
    private Window deleteFinishWindow = null;

    [SerializeField]
    private GameObject captureShareButton = null;
    [SerializeField]
    private GameObject captureShareRewardObject = null;
    [SerializeField]
    private GameObject albumShareButton = null;
    [SerializeField]
    private GameObject albumShareRewardObject = null;

    /// <summary>
    /// Alternate between 0 and 1 to pick message key s1_1/s1_2 or s2_1/s2_2. Being static, they
    /// keep alternating across instances of this manager.
    /// </summary>
    private static int captureShareIdx = 0;
    private static int albumShareIdx = 0;

    public void ClickCaptureMode()
    {
        for (int i = 0, iMax = closeWindows.Length; i < iMax; i++)
        {
            closeWindows[i].openFlag = false;
        }

        captureWindow.openFlag = true;

        StudioTutorial.SetData(StudioTutorial.Phase.CaptureExecute);
    }

    public void ClickCapture()
    {
        if (isCapture)
        {
            return;
        }

        isCapture = true;

        StartCoroutine(UpdateCapture());
    }

    private IEnumerator UpdateCapture()
    {
        // These visibility changes are made before WaitForEndOfFrame, so the frame is rendered
        // with them before Capture reads it. They are then reversed.
        captureWindow.Close(Window.AnimType.None);
        shareObject.SetActive(true);
        tutorialObject.SetActive(false);

        if (tex != null)
        {
            // Texture2D memory is released only by Destroy, so the previous capture is freed
            // before it is replaced.
            Destroy(tex);
        }

        yield return new WaitForEndOfFrame();

        tex = Capture();
        captureImage.texture = tex;

        shareObject.SetActive(false);
        captureWindow.Open(Window.AnimType.None);
        tutorialObject.SetActive(true);

        StartCoroutine(UpdateFlash());
    }

    private IEnumerator UpdateFlash()
    {
        SoundManager.PlaySe("WakeUp");

        // Turning the flash off and on re-enables it even if it was left active by an earlier
        // capture.
        flashObject.SetActive(false);
        flashObject.SetActive(true);

        yield return new WaitForSeconds(0.17f);

        // The reward badge shows only while the share reward count is under its limit and no
        // tutorial is running. ClickCaptureShareButton checks the badge's activeSelf, so the badge
        // also decides whether a reward is paid.
        captureShareRewardObject.SetActive(SaveData.Instance.shareStudioRewardCount < MstData.ShareStudioRewardLimit && !StudioTutorial.IsTutorial);

        captureWindow.Close(Window.AnimType.None);
        resultWindow.openFlag = true;

        StudioTutorial.SetData(StudioTutorial.Phase.ShareDescription);

        isCapture = false;
    }

    public void ClickRetake()
    {
        resultWindow.openFlag = false;
        captureWindow.openFlag = true;
    }

    public void CloseCancel()
    {
        for (int i = 0, iMax = closeWindows.Length; i < iMax; i++)
        {
            closeWindows[i].openFlag = true;
        }

        resultWindow.openFlag = false;
    }

    public void ClickOK()
    {
        StartCoroutine(CaptureAndSave());
    }

    protected IEnumerator CaptureAndSave()
    {
        // The file name has one-second resolution. A second save in the same second reuses the
        // name, and the existing file is deleted and replaced.
        string time = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        fileName = "" + time + extension;
        // Stored in the inherited finishCaptureAction field before CaptureWait starts. The capture
        // reward is paid only while captureStudioCount is under its limit; with a limit of 3, the
        // first three saves pay and later ones only count.
        finishCaptureAction = new Action(() =>
        {
            SaveData.Instance.totalCaptureCount++;

            if(SaveData.Instance.captureStudioCount < MstData.CaptureStudioRewardLimit)
            {
                SaveData.Instance.padPoint += MstData.CaptureStudioReward;
                GetPadPointWindow.Open(MstData.CaptureStudioReward);
                SaveData.Instance.captureStudioCount++;
            }

            StudioTutorial.SetData(StudioTutorial.Phase.OpenAlbum);

            CloseCancel();

            BuyManager.SendHst(1007, 0, 0, 0, 0, 0);
        });

        CreateFolder();

        try
        {
            if (File.Exists(AbsoluteFilePath))
            {
                File.Delete(AbsoluteFilePath);
            }
        }
        catch { }
        yield return new WaitForEndOfFrame();
        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(AbsoluteFilePath, bytes);
        Debug.Log("path:" + AbsoluteFilePath);
        StartCoroutine(CaptureWait());
    }

    public void OpenAlbum()
    {
        CreateFolder();

        string[] files = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
        pathList.Clear();

        for (int i = 0, iMax = files.Length; i < iMax; i++)
        {
            // This is a substring test on the whole path, not a check of the file's ending.
            if (!string.IsNullOrEmpty(files[i]) && files[i].Contains(extension))
            {
                pathList.Add(files[i]);
            }
        }

        currentPage = 0;
        SetAlbumItem();

        pictureListWindow.openFlag = true;

        StudioTutorial.SetData(StudioTutorial.Phase.AlbumDescription);
    }

    private void SetAlbumItem()
    {
        // Clamps the page to the last one. Nine files give (9-1)/4 = 2. With no files, (0-1)/4
        // truncates to 0, so the page becomes 0 and no nodes are shown.
        if(currentPage > (pathList.Count - 1) / pageItemNum)
        {
            currentPage = (pathList.Count - 1) / pageItemNum;
        }

        int itemCt = 0;
        albumNodeBase.gameObject.SetActive(true);

        int max = (currentPage + 1) * pageItemNum;
        if (max > pathList.Count)
        {
            max = pathList.Count;
        }

        // Page 1 with nine files runs i from 4 to 7, since max is (1+1)*4 = 8.
        for (int i = currentPage * pageItemNum; i < max; i++)
        {
            if (albumNodeList.Count <= itemCt)
            {
                AlbumNode newNode = Instantiate<AlbumNode>(albumNodeBase);
                newNode.transform.SetParent(albumNodeBase.transform.parent, false);
                albumNodeList.Add(newNode);
            }

            albumNodeList[itemCt].Initialize(pathList[i]);
            albumNodeList[itemCt].gameObject.SetActive(true);

            itemCt++;
        }

        max = albumNodeList.Count;
        // Pooled nodes past this page's items are hidden, not destroyed, so later pages can reuse
        // them.
        for (int i = itemCt; i < max; i++)
        {
            albumNodeList[i].gameObject.SetActive(false);
        }

        // The template stays hidden so only its clones are visible in the list.
        albumNodeBase.gameObject.SetActive(false);

        prevButton.SetActive(currentPage > 0);
        // The next button stays visible until the last page, using the same last-page formula as
        // the clamp above.
        nextButton.SetActive(currentPage < (pathList.Count - 1) / pageItemNum);

        if (pathList.Count > 0)
        {
            // Shown 1-based: nine files on page 0 read "1/3".
            pageText.text = (currentPage + 1).ToString() + "/" + ((pathList.Count - 1) / pageItemNum + 1).ToString();
        }
        else
        {
            pageText.text = "0/0";
        }
    }

    public void ClickPrev()
    {
        currentPage--;
        SetAlbumItem();
    }

    public void ClickNext()
    {
        currentPage++;
        SetAlbumItem();
    }

    public void ClickAlbumNode(Texture tex, string path)
    {
        this.path = path;

        detailImage.texture = tex;

        // The album reward badge depends only on the share count; unlike the capture badge, it
        // ignores the tutorial.
        albumShareRewardObject.SetActive(SaveData.Instance.shareAlbumRewardCount < MstData.ShareAlbumRewardLimit);

        detailWindow.openFlag = true;
    }

    public void ClickAlbumDelete(Texture tex, string path)
    {
        this.path = path;
        deleteImage.texture = tex;
        deleteConfirmWindow.openFlag = true;
    }

    /// <summary>
    /// After the delete, the list is rebuilt with the same filter. SetAlbumItem's clamp moves back
    /// a page if the last item of the last page was removed: five files on page 1 leave four, and
    /// the page becomes 0.
    /// </summary>
    public void ClickDelete()
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        string[] files = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
        pathList.Clear();

        for (int i = 0, iMax = files.Length; i < iMax; i++)
        {
            if (!string.IsNullOrEmpty(files[i]) && files[i].Contains(extension))
            {
                pathList.Add(files[i]);
            }
        }

        SetAlbumItem();

        deleteConfirmWindow.openFlag = false;
        deleteFinishWindow.openFlag = true;
    }

    protected override void Start()
    {
        base.Start();
        InitializeShareButton();
    }

    private void InitializeShareButton()
    {
        // Both share buttons are shown only when MainManager has a twitterController.
        bool shareFlag = (MainManager.Instance.twitterController != null);

        captureShareButton.SetActive(shareFlag);
        albumShareButton.SetActive(shareFlag);
    }

    public void ClickCaptureShareButton()
    {
        ShareResultWindow.StartShare();

        byte[] texByte = tex.EncodeToPNG();
        // On success the reward is paid only if the count is under the limit and the badge is
        // still active. The count still increments on every successful share, and the badge is
        // hidden, so each capture pays at most once.
        MainManager.Instance.TweetImage(Localization.GetText("s1_" + (captureShareIdx + 1).ToString()), texByte, () =>
        {
            Debug.Log("成功");
            ShareResultWindow.Success(() =>
            {
                bool getReward = false;

                if (SaveData.Instance.shareStudioRewardCount < MstData.ShareStudioRewardLimit && captureShareRewardObject.activeSelf)
                {
                    SaveData.Instance.padPoint += MstData.ShareStudioReward;
                    GetPadPointWindow.Open(MstData.ShareStudioReward);
                    getReward = true;
                }

                SaveData.Instance.shareStudioRewardCount++;
                MainManager.Instance.SendShareHst(1, SaveData.Instance.shareStudioRewardCount, MstData.ShareStudioReward, getReward);
                captureShareRewardObject.SetActive(false);
            });

        }, () =>
        {
            Debug.Log("失敗");
            ShareResultWindow.Failed();

        });

        // Advanced as soon as the share starts, regardless of its outcome.
        captureShareIdx = (captureShareIdx + 1) % 2;
    }

    public void ClickAlbumShareButton()
    {
        ShareResultWindow.StartShare();

        // Reads the selected file from disk, so it shares whatever is saved at path, not tex.
        byte[] texByte = File.ReadAllBytes(path);
        MainManager.Instance.TweetImage(Localization.GetText("s2_" + (albumShareIdx + 1).ToString()), texByte, () =>
        {
            Debug.Log("成功");
            ShareResultWindow.Success(() =>
            {
                bool getReward = false;

                if (SaveData.Instance.shareAlbumRewardCount < MstData.ShareAlbumRewardLimit && albumShareRewardObject.activeSelf)
                {
                    SaveData.Instance.padPoint += MstData.ShareAlbumReward;
                    GetPadPointWindow.Open(MstData.ShareAlbumReward);
                    getReward = true;
                }

                SaveData.Instance.shareAlbumRewardCount++;
                MainManager.Instance.SendShareHst(2, SaveData.Instance.shareAlbumRewardCount, MstData.ShareAlbumReward, getReward);
                albumShareRewardObject.SetActive(false);
            });

        }, () =>
        {
            Debug.Log("失敗");
            ShareResultWindow.Failed();

        });

        albumShareIdx = (albumShareIdx + 1) % 2;
    }
}
