/*
 * Starts bundle downloads on a hidden persistent object, so callers that are not components (the
 * sprite loader, AssetBundleManager) can load bundles over frames.
 */
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public class AssetBundleLoaderManager : MonoBehaviour
    {
        private static AssetBundleLoaderManager _instance;
        internal static AssetBundleLoaderManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("AssetBundleLoaderManager");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<AssetBundleLoaderManager>();
                }
                return _instance;
            }
        }

        public static AssetBundleLoader LoadAssetBundleFromCacheOrDownload(IAssetBundleLoadEvent listener, string url, int version, string[] assetNames = null)
        {
            AssetBundleLoader assetBundleLoader = new AssetBundleLoader(new AssetBundleLoadParameter(url, version, assetNames));
            Instance.StartCoroutine(assetBundleLoader.Load(listener));
            return assetBundleLoader;
        }
    }
}
