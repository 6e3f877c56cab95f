/*
 * Downloads one bundle through the engine cache (WWW.LoadFromCacheOrDownload) and reports to an
 * IAssetBundleLoadEvent: OnStart, OnLoading every frame until the download is done, then OnSuccess
 * with the bundle, or OnFailure with the error.
 */
using System.Collections;
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public class AssetBundleLoader
    {
        internal AssetBundleLoadParameter Parameter { get; private set; }
        public UnityEngine.AssetBundle AssetBundle { get; private set; }

        public AssetBundleLoader(AssetBundleLoadParameter parameter)
        {
            Parameter = parameter;
        }

        internal IEnumerator Load(IAssetBundleLoadEvent listener)
        {
            float startTime = Time.time;
            float lastProgress = 0f;

            listener.OnStart(this);

            WWW www = WWW.LoadFromCacheOrDownload(Parameter.Url, Parameter.Version);
            while (true)
            {
                float progress = www.isDone ? 1f : www.progress;
                listener.OnLoading(this, progress, progress - lastProgress, Time.time - startTime);
                lastProgress = progress;
                if (www.isDone)
                {
                    break;
                }
                yield return null;
            }

            if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
            {
                AssetBundle = www.assetBundle;
                listener.OnSuccess(this);
            }
            else
            {
                listener.OnFailure(this, string.IsNullOrEmpty(www.error) ? "Not an AssetBundle : " + Parameter.Url : www.error);
            }
        }
    }
}
