/*
 * Static entry points for scene changes that build a one-shot transition effect from a Resources
 * prefab and hand it to SceneLoader. The FadeIn variants go through SceneLoader.FirstScene, and
 * the FadeInOut and Curtain variants go through ChangeScene or ChangeSceneAsync. The save flag set
 * on the effect decides whether all data is saved while the scene loads.
 */
using UnityEngine;
using SceneChangeEffect;

public class SceneChange
{
    // インデックスでシーン切替
    public static void FadeIn(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    // シーン名でシーン切替
    public static void FadeIn(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    // インデックスでシーン切替
    public static void FadeInAsync(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    // シーン名でシーン切替
    public static void FadeInAsync(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    // インデックスでシーン切替
    public static void FadeInOut(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    // シーン名でシーン切替
    public static void FadeInOut(string sceneName, bool save = true)
    {
        // Only this overload and Curtain let the caller choose the save flag; every other overload
        // uses the default of true and so always requests a save.
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeInOut(save));
    }

    // インデックスでシーン切替
    public static void FadeInOutAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    // シーン名でシーン切替
    public static void FadeInOutAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeInOut());
    }

    // 切替エフェクト指定クラスの生成
    private static ISceneLoadEvent CreateSceneChangeFadeInOut(bool save = true)
    {
        Object prefab = Resources.Load("SceneChangeEffect/FadeInOut");
        // A new instance is made on every call, and the effect's LoadEnd destroys it after its
        // transition.
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        // The instance is disabled at once so its Update animation does not run until LoadFirst or
        // LoadStart reactivates it.
        gameObject.SetActive(false);
        FadeInOut fadeInOut = gameObject.GetComponent<FadeInOut>();
        fadeInOut.save = save;
        return fadeInOut;
    }

    // シーン名でシーン切替
    public static void Curtain(string sceneName, bool save = true)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeCurtain(save));
    }

    // 切替エフェクト指定クラスの生成
    private static ISceneLoadEvent CreateSceneChangeCurtain(bool save = true)
    {
        Object prefab = Resources.Load("SceneChangeEffect/Curtain");
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        gameObject.SetActive(false);
        SceneChangeEffectCurtain curtain = gameObject.GetComponent<SceneChangeEffectCurtain>();
        curtain.save = save;
        return curtain;
    }
}
