/*
 * Base of the windows that open by themselves one after another when the House starts
 * (login bonus, support reward, cat sale, news). Initialize starts loading and sets isReady, with
 * isLoadSuccess telling whether there is something to show. AutoOpen waits for isReady, then
 * opens the window, or passes straight on to nextWindow; a subclass calls Next after its window
 * has closed. The wait runs on a shared DontDestroyOnLoad host, as Window does, so it also runs
 * while this object is inactive.
 */
using System.Collections;
using UnityEngine;

public abstract class AutoOpenWindow : MonoBehaviour
{
    // 次に自動で開くウィンドウ
    public AutoOpenWindow nextWindow;
    // 読み込みが終わったか
    protected bool isReady;
    // 表示するものがあるか
    protected bool isLoadSuccess;

    private static AutoOpenThread coroutineObject = null;
    private class AutoOpenThread : MonoBehaviour
    {
    }

    public abstract void Initialize();

    protected abstract void OpenWindow();

    public void AutoOpen()
    {
        if (coroutineObject == null)
        {
            var threadObject = new GameObject("AutoOpenThread");
            DontDestroyOnLoad(threadObject);
            coroutineObject = threadObject.AddComponent<AutoOpenThread>();
        }
        coroutineObject.StartCoroutine(WaitOpen());
    }

    private IEnumerator WaitOpen()
    {
        // シーンが変わって破棄された場合は終了
        while (this != null && !isReady) yield return null;
        if (this == null) yield break;

        if (isLoadSuccess)
        {
            OpenWindow();
        }
        else
        {
            Next();
        }
    }

    protected void Next()
    {
        if (nextWindow != null)
        {
            nextWindow.AutoOpen();
        }
    }
}
