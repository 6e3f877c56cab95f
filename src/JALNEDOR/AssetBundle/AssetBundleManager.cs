/*
 * Downloads a list of bundles one after another and reports the batch to an
 * IAssetBundleManagerEvent: progress every frame, each success or failure with the running counts,
 * then OnComplete. With loadAsset set, each wanted asset of a loaded bundle (all of them when none
 * are named) goes to OnLoadAsset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.AssetBundle
{
    public class AssetBundleManager : IAssetBundleLoadEvent
    {
        private readonly IAssetBundleManagerEvent _listener;
        private readonly AssetBundleLoadParameter[] _parameters;
        private readonly List<AssetBundleLoader> _assetBundleLoaderList = new List<AssetBundleLoader>();
        private bool _loadAsset;
        /// <summary>
        /// These are running counts for the whole batch. _current is the 1-based number of the
        /// bundle being loaded.
        /// </summary>
        private int _success, _failure, _current;
        private float _startTime;

        public AssetBundleManager(IAssetBundleManagerEvent listener, AssetBundleLoadParameter[] parameters)
        {
            _listener = listener;
            _parameters = parameters;
        }

        public void Start(bool loadAsset)
        {
            _loadAsset = loadAsset;
            AssetBundleLoaderManager.Instance.StartCoroutine(Load());
        }

        /// <summary>
        /// Each bundle's load runs as a nested coroutine and finishes before the next one starts.
        /// Every loader is added to the list first, so failed loaders also reach OnComplete.
        /// </summary>
        private IEnumerator Load()
        {
            _startTime = Time.time;
            for (int i = 0; i < _parameters.Length; i++)
            {
                _current = i + 1;
                AssetBundleLoader assetBundleLoader = new AssetBundleLoader(_parameters[i]);
                _assetBundleLoaderList.Add(assetBundleLoader);
                yield return assetBundleLoader.Load(this);
            }
            // With an empty parameter array the loop is skipped, and OnComplete reports 0 of 0 at
            // progress 1.
            _listener.OnComplete(_assetBundleLoaderList, _success, _failure, _current, _parameters.Length, 1f, Time.time - _startTime);
        }

        void IAssetBundleLoadEvent.OnStart(AssetBundleLoader assetBundleLoader)
        {
        }

        void IAssetBundleLoadEvent.OnStop(AssetBundleLoader assetBundleLoader)
        {
        }

        void IAssetBundleLoadEvent.OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
        {
            // Finished bundles count whole and the current one counts by fraction. For example,
            // bundle 3 of 4 at 0.5 gives (3 - 1 + 0.5) / 4 = 0.625.
            _listener.OnLoadProgress(_success, _failure, _current, _parameters.Length, (_current - 1 + currentProgress) / _parameters.Length, Time.time - _startTime);
        }

        void IAssetBundleLoadEvent.OnSuccess(AssetBundleLoader assetBundleLoader)
        {
            _success++;
            // The finished bundle counts whole here, so success on bundle 3 of 4 reports 0.75.
            _listener.OnLoadSuccess(assetBundleLoader, _success, _failure, _current, _parameters.Length, (float)_current / _parameters.Length, Time.time - _startTime);
            if (!_loadAsset)
            {
                return;
            }
            string[] assetNames = assetBundleLoader.Parameter.AssetNames;
            // When no names were given, every asset name in the bundle is used.
            if (assetNames == null || assetNames.Length == 0)
            {
                assetNames = assetBundleLoader.AssetBundle.GetAllAssetNames();
            }
            foreach (string assetName in assetNames)
            {
                // An AssetLoader only stores the name. The asset is loaded when the listener calls
                // LoadAsset.
                _listener.OnLoadAsset(new AssetLoader(assetBundleLoader, assetName));
            }
        }

        void IAssetBundleLoadEvent.OnFailure(AssetBundleLoader assetBundleLoader, string error)
        {
            _failure++;
            _listener.OnLoadFailure(assetBundleLoader, _success, _failure, _current, _parameters.Length, (float)_current / _parameters.Length, Time.time - _startTime);
        }
    }
}
