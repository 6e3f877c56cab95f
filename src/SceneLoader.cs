/*
 * Static front end for scene loading. Calls without an effect go straight to Unity's SceneManager.
 * Calls with an ISceneLoadEvent are handed to a SceneLoaderThread component on a persistent
 * GameObject that is created on first use. The ChangeScene methods ignore requests while a change
 * is in progress; FirstScene does not check.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    // シーンチェンジを行うクラス
    private static SceneLoaderThread sceneLoaderThread;
    /// <summary>
    /// Creates the host object lazily; Unity's null check is also true once the object has been
    /// destroyed, so a new host is made in that case.
    /// </summary>
    private static SceneLoaderThread SceneLoaderThread
    {
        get
        {
            if (sceneLoaderThread == null)
            {
                GameObject threadObject = new GameObject("SceneLoaderThread");
                // DontDestroyOnLoad keeps the host, and any transition it is running, alive across
                // the very scene loads it performs.
                UnityEngine.Object.DontDestroyOnLoad(threadObject);
                sceneLoaderThread = threadObject.AddComponent<SceneLoaderThread>();
            }
            return sceneLoaderThread;
        }
    }

    // シーンチェンジ処理中であるか
    public static bool IsActive
    {
        get
        {
            // Reading this property creates the host if it does not exist yet.
            return SceneLoaderThread.IsActive;
        }
    }

    // 初回シーン指定
    public static void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        if (iSceneLoadEvent == null)
        {
            // With no effect the load happens immediately, with no transition and no save.
            SceneManager.LoadScene(sceneBuildIndex);
        }
        else
        {
            SceneLoaderThread.FirstScene(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    // 初回シーン指定
    public static void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            SceneLoaderThread.FirstScene(sceneName, iSceneLoadEvent);
        }
    }

    // シーン切替
    public static void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // シーンチェンジ処理している間は処理しない
        if (SceneLoaderThread.IsActive)
        {
            // A request made during a running change is dropped silently, not queued, and the
            // caller gets no indication.
            return;
        }

        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneBuildIndex);
        }
        else
        {
            SceneLoaderThread.ChangeScene(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    // シーン切替
    public static void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // シーンチェンジ処理している間は処理しない
        if (SceneLoaderThread.IsActive)
        {
            return;
        }

        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            SceneLoaderThread.ChangeScene(sceneName, iSceneLoadEvent);
        }
    }

    // シーン切替
    public static void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // シーンチェンジ処理している間は処理しない
        if (SceneLoaderThread.IsActive)
        {
            return;
        }

        if (iSceneLoadEvent == null)
        {
            // The AsyncOperation returned here is discarded, so the caller cannot wait on it.
            SceneManager.LoadSceneAsync(sceneBuildIndex);
        }
        else
        {
            SceneLoaderThread.ChangeSceneAsync(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    // シーン切替
    public static void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // シーンチェンジ処理している間は処理しない
        if (SceneLoaderThread.IsActive)
        {
            return;
        }

        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            SceneLoaderThread.ChangeSceneAsync(sceneName, iSceneLoadEvent);
        }
    }
}
