/*
 * One asset of a loaded bundle, handed to IAssetBundleManagerEvent.OnLoadAsset.
 */
namespace JALNEDOR.AssetBundle
{
    public class AssetLoader
    {
        private readonly AssetBundleLoader _assetBundleLoader;
        private readonly string _assetName;

        public AssetLoader(AssetBundleLoader assetBundleLoader, string assetName)
        {
            _assetBundleLoader = assetBundleLoader;
            _assetName = assetName;
        }

        /// <summary>
        /// The asset is loaded on each call from the bundle held by the loader. The audio sample
        /// treats a null result as no clip.
        /// </summary>
        public T LoadAsset<T>() where T : UnityEngine.Object
        {
            return _assetBundleLoader.AssetBundle.LoadAsset<T>(_assetName);
        }
    }
}
