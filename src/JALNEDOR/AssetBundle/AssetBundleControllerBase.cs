/*
 * Base of the components that swap the asset set on a target (a sprite, a clip) for the asset of
 * the same name downloaded from the bundle <Url>/<name>. The swap happens at Start; when the
 * download fails the scene's asset stays.
 */
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public abstract class AssetBundleControllerBase<TTarget, TAsset> : MonoBehaviour, IAssetBundleLoadEvent where TAsset : UnityEngine.Object
    {
        [SerializeField]
        protected int _version = 1;

        protected TTarget _target;

        private string _fileName;

        public abstract string Url { get; }

        protected virtual void Start()
        {
            if (ResetAsset() == null)
            {
                return;
            }
            _fileName = ResetFileName();
            AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, Url + "/" + _fileName.ToLower(), _version, new string[] { _fileName });
        }

        public void OnStart(AssetBundleLoader assetBundleLoader)
        {
        }

        public void OnStop(AssetBundleLoader assetBundleLoader)
        {
        }

        public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
        {
        }

        public void OnSuccess(AssetBundleLoader assetBundleLoader)
        {
            TAsset asset = assetBundleLoader.AssetBundle.LoadAsset<TAsset>(_fileName);
            if (asset != null)
            {
                SetAsset(_target, asset);
            }
        }

        public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
        {
            Debug.LogWarning(GetType().Name + " : " + error);
        }

        protected abstract void SetAsset(TTarget target, TAsset asset);
        protected abstract string ResetFileName();
        protected abstract UnityEngine.Object ResetAsset();
    }
}
