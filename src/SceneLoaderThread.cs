/*
 * Runs a scene change with its ISceneLoadEvent as a coroutine over frames, on the
 * DontDestroyOnLoad object SceneLoader creates. ChangeScene covers the screen (LoadStart,
 * LoadEffectOut), runs LoadEffectIdle, loads, then uncovers (LoadEffectIn) and ends (LoadEnd);
 * FirstScene starts covered (LoadFirst). IsActive is true from the request until LoadEnd.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderThread : MonoBehaviour
{
    // シーンチェンジ処理中であるか
    public bool IsActive { get; private set; }

    public void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, true, () => { SceneManager.LoadScene(sceneBuildIndex); return null; });
    }

    public void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, true, () => { SceneManager.LoadScene(sceneName); return null; });
    }

    public void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, false, () => { SceneManager.LoadScene(sceneBuildIndex); return null; });
    }

    public void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, false, () => { SceneManager.LoadScene(sceneName); return null; });
    }

    public void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, false, () => SceneManager.LoadSceneAsync(sceneBuildIndex));
    }

    public void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Run(iSceneLoadEvent, false, () => SceneManager.LoadSceneAsync(sceneName));
    }

    private void Run(ISceneLoadEvent e, bool first, Func<AsyncOperation> load)
    {
        IsActive = true;
        StartCoroutine(UpdateLoad(e, first, load));
    }

    private IEnumerator UpdateLoad(ISceneLoadEvent e, bool first, Func<AsyncOperation> load)
    {
        if (first)
        {
            e.LoadFirst();
        }
        else
        {
            e.LoadStart();
            // 画面を覆う
            while (!e.LoadEffectOut()) yield return null;
            // 覆っている間の処理(セーブ)
            while (!e.LoadEffectIdle()) yield return null;
        }

        // LoadScene は次のフレームで切り替わる、Async は完了まで待つ
        AsyncOperation operation = load();
        do
        {
            yield return null;
        } while (operation != null && !operation.isDone);

        // 画面を見せる
        while (!e.LoadEffectIn()) yield return null;
        e.LoadEnd();
        IsActive = false;
    }
}
