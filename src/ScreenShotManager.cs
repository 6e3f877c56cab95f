/*
 * Captures the centred 9:16 region of the screen as a PNG, saves it to a pictures folder on
 * Android external storage and asks the media scanner to index it. SimpleCapture names the file
 * and starts CaptureAndSave, which waits for the frame to finish, reads the pixels, writes the
 * file and chains CaptureWait. CaptureWait waits for the file, runs deleteObjectAction, pauses
 * three frames and then calls CaptureEnd to scan and fire finishCaptureAction. Start must set
 * folderPath first, and every step reads the shared fileName, so captures must not overlap.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class ScreenShotManager : MonoBehaviour
{
    /// <summary>
    /// These are hooks for subclasses. deleteObjectAction runs once the file exists and is kept for
    /// later captures. finishCaptureAction runs after the scan and is then cleared, so it fires
    /// once per assignment.
    /// </summary>
    protected Action deleteObjectAction = null;
    protected Action finishCaptureAction = null;


    protected const string folderName = "CatDays";
    protected const string ssName = "";
    protected const string extension = ".png";
    protected string folderPath = string.Empty;
    protected string fileName = string.Empty;

    protected string AbsoluteFilePath
    {
        get
        {
            return AbsoluteFolderPath + "/" + fileName;
        }
    }

    protected virtual void Start()
    {
        // Appends the folder name to the user's pictures folder. AbsoluteFolderPath later appends
        // this whole string to the external storage root.
        folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        folderPath += "/" + folderName;
    }

    protected void SimpleCapture()
    {
        string time = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        // 日時からファイル名を作成する
        fileName = ssName + time + extension;
        StartCoroutine(CaptureAndSave());
    }

    /// <summary>
    /// If the width or height is zero, Capture sizes the texture from the crop region.
    /// </summary>
    protected IEnumerator CaptureAndSave(int texWidth = 0, int texHeight = 0)
    {
        // フォルダがなければ作成する
        CreateFolder();

        // ファイルがすでに存在していたら削除する
        try
        {
            // Any error here is ignored, and the write below overwrites an existing file in any
            // case.
            if (File.Exists(AbsoluteFilePath))
            {
                File.Delete(AbsoluteFilePath);
            }
        }
        catch { }

        // フレームの描画が終わるまで待つ
        yield return new WaitForEndOfFrame();

        // 現在の画面を撮影
        var tex = Capture(texWidth, texHeight);

        // PNGにエンコード
        byte[] bytes = tex.EncodeToPNG();
        Debug.Log(Convert.ToBase64String(bytes));

        // テクスチャを破壊.
        GameObject.Destroy(tex);

        // PNGをファイルに書き出す
        File.WriteAllBytes(AbsoluteFilePath, bytes);
        Debug.Log("path:" + AbsoluteFilePath);

        // スクリーンショットのウェイト処理．
        StartCoroutine(CaptureWait());
    }

    /// <summary>
    /// Computes wh, the fraction of the screen width and height that a centred 9:16 box covers,
    /// then reads that box from the rendered frame. For a 1080x2400 screen, z is 0.5625 against
    /// 0.45, so wh = (1, 1920/2400 = 0.8), giving a 1080x1920 texture read from y offset 240. For
    /// 1440x1920, z is 0.75, so wh = (0.75, 1) and the x offset is 180.
    /// </summary>
    public static Texture2D Capture(int texWidth = 0, int texHeight = 0)
    {
        var aspectX = 9f;
        var aspectY = 16f;
        var na = Vector3.zero;
        // z holds the short side over the long side, so it does not depend on orientation; 9:16
        // gives 0.5625.
        if (aspectX > aspectY)
        {
            na.Set(aspectX, aspectY, aspectY / aspectX);
        }
        else
        {
            na.Set(aspectX, aspectY, aspectX / aspectY);
        }
        var sa = Vector3.zero;
        if (Screen.width > Screen.height)
        {
            sa.Set(Screen.width, Screen.height, (float)Screen.height / (float)Screen.width);
        }
        else
        {
            sa.Set(Screen.width, Screen.height, (float)Screen.width / (float)Screen.height);
        }
        Vector2 wh = Vector2.zero;
        // 切り取る範囲の割合を計算
        if (na.z > sa.z)
        {
            if (sa.x > sa.y)
            {
                wh.Set((sa.y / na.y * na.x) / sa.x, 1f);
            }
            else
            {
                wh.Set(1f, (sa.x / na.x * na.y) / sa.y);
            }
        }
        else
        {
            if (na.x > na.y)
            {
                wh.Set(1f, (sa.x / na.x * na.y) / sa.y);
            }
            else if (na.x < na.y)
            {
                wh.Set((sa.y / na.y * na.x) / sa.x, 1f);
            }
        }
        // A custom size still receives the crop at its native size, copied to the texture origin,
        // because ReadPixels does not scale.
        if (texWidth == 0 || texHeight == 0)
        {
            texWidth = (int)(Screen.width * wh.x);
            texHeight = (int)(Screen.height * wh.y);
        }

        // 画面中央の9:16の範囲を読み込む
        var tex = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect((1 - wh.x) * 0.5f * Screen.width, (1 - wh.y) * 0.5f * Screen.height, Screen.width * wh.x, Screen.height * wh.y), 0, 0);
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// Uses the same 9:16 crop but keeps only a centred band 9/32 of its height, so a 1080x1920
    /// crop becomes a 1080x540 texture with a 2:1 ratio.
    /// </summary>
    public static Texture2D CaptureLandscape()
    {
        var aspectX = 9f;
        var aspectY = 16f;
        var na = Vector3.zero;
        if (aspectX > aspectY)
        {
            na.Set(aspectX, aspectY, aspectY / aspectX);
        }
        else
        {
            na.Set(aspectX, aspectY, aspectX / aspectY);
        }
        var sa = Vector3.zero;
        if (Screen.width > Screen.height)
        {
            sa.Set(Screen.width, Screen.height, (float)Screen.height / (float)Screen.width);
        }
        else
        {
            sa.Set(Screen.width, Screen.height, (float)Screen.width / (float)Screen.height);
        }
        Vector2 wh = Vector2.zero;
        // 切り取る範囲の割合を計算
        if (na.z > sa.z)
        {
            if (sa.x > sa.y)
            {
                wh.Set((sa.y / na.y * na.x) / sa.x, 1f);
            }
            else
            {
                wh.Set(1f, (sa.x / na.x * na.y) / sa.y);
            }
        }
        else
        {
            if (na.x > na.y)
            {
                wh.Set(1f, (sa.x / na.x * na.y) / sa.y);
            }
            else if (na.x < na.y)
            {
                wh.Set((sa.y / na.y * na.x) / sa.x, 1f);
            }
        }
        // 画面中央の横長の範囲を読み込む
        var tex = new Texture2D((int)(Screen.width * wh.x), (int)(Screen.height * wh.y * (9f / 32f)), TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect((1 - wh.x) * 0.5f * Screen.width, (1 - wh.y * (9f / 32f)) * 0.5f * Screen.height, Screen.width * wh.x, Screen.height * wh.y * (9f / 32f)), 0, 0);
        tex.Apply();
        return tex;
    }

    protected void CreateFolder()
    {
        // A folder is created only on Android, and any creation error is ignored.
        // AndroidではDirectory.CreateDirectoryで作成する
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!Directory.Exists(AbsoluteFolderPath))
            {
                try
                {
                    DirectoryInfo dirInfo = Directory.CreateDirectory(AbsoluteFolderPath);
                }
                catch { }
            }
        }
    }

    protected string AbsoluteFolderPath
    {
        get
        {
            // Asks Android for the external storage root and appends folderPath. If no path comes
            // back, the persistent data path is used without the folder suffix.
            string absoluteFolderPath = string.Empty;
            using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
            using (AndroidJavaObject path = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                absoluteFolderPath = path.Call<string>("getPath");
            }

            if (string.IsNullOrEmpty(absoluteFolderPath))
            {
                absoluteFolderPath = Application.persistentDataPath;
            }
            else
            {
                absoluteFolderPath += folderPath;
            }

            return absoluteFolderPath;
        }
    }

    protected void ScanMedia(string fileName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext"))
        {
            using (AndroidJavaClass scanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
            using (AndroidJavaClass externalStorage = new AndroidJavaClass("android.os.Environment"))
            using (AndroidJavaObject path = externalStorage.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                // fileName is appended directly to the storage root string, so the caller must
                // supply any separator.
                string[] paths = { path.Call<string>("toString") + fileName };
                Debug.Log("search path : " + paths[0]);
                scanner.CallStatic("scanFile", context, paths, new[] { "image/png" }, null);
            }
        }
    }

    protected IEnumerator CaptureWait()
    {
        // screenShotの作成されるまで待機
        while (File.Exists(AbsoluteFilePath) == false)
        {
            yield return null;
        }

        // スクリーンショットが作成されてから元に戻す
        if (deleteObjectAction != null)
        {
            deleteObjectAction();
        }

        // 数フレーム待つ
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //ギャラリー上に画像を反映させる
        CaptureEnd();
    }

    private void CaptureEnd()
    {
        // Scans the same relative path that AbsoluteFolderPath and fileName wrote to, so the
        // gallery picks up the saved PNG.
        ScanMedia(folderPath + "/" + fileName);
        if (finishCaptureAction != null)
        {
            finishCaptureAction();
            finishCaptureAction = null;
        }
    }
}
