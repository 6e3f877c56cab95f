/*
 * Base of the sound bundle sample: at Start it downloads the bundles the subclass names and plays
 * every audio clip they hold, each on its own AudioSource of this object.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR.AssetBundle;

public abstract class AssetBundleAudioSampleBase : MonoBehaviour, IAssetBundleManagerEvent
{
    protected abstract AssetBundleLoadParameter[] GetAssetBundleLoadParameter();

    private void Start()
    {
        new AssetBundleManager(this, GetAssetBundleLoadParameter()).Start(true);
    }

    public void OnLoadProgress(int success, int failure, int current, int all, float progress, float time)
    {
    }

    public void OnLoadSuccess(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
    }

    public void OnLoadFailure(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
        Debug.LogWarning("AssetBundleAudioSample : failed " + current + "/" + all);
    }

    public void OnComplete(List<AssetBundleLoader> assetBundleLoaderList, int success, int failure, int current, int all, float progress, float time)
    {
    }

    public void OnLoadAsset(AssetLoader assetLoader)
    {
        AudioClip clip = assetLoader.LoadAsset<AudioClip>();
        if (clip == null)
        {
            return;
        }
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.Play();
    }
}
