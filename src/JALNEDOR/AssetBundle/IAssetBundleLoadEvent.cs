/*
 * Defines two callback contracts for loading asset bundles: one reports on a whole batch, the
 * other on a single bundle. The batch callbacks all carry the same success and failure counts,
 * current and total counts, progress and time. The final one also receives the full loader list.
 * The per-bundle callbacks report start, stop, ongoing progress and a success or a failure with an
 * error message.
 */
using System.Collections.Generic;

namespace JALNEDOR.AssetBundle {
  public interface IAssetBundleManagerEvent {
    void OnLoadProgress(
        int success,
        int failure,
        int current,
        int all,
        float progress,
        float time);
    void OnLoadSuccess(
        AssetBundleLoader assetBundleLoader,
        int success,
        int failure,
        int current,
        int all,
        float progress,
        float time);
    void OnLoadFailure(
        AssetBundleLoader assetBundleLoader,
        int success,
        int failure,
        int current,
        int all,
        float progress,
        float time);
    void OnComplete(
        List<AssetBundleLoader> assetBundleLoaderList,
        int success,
        int failure,
        int current,
        int all,
        float progress,
        float time);
    void OnLoadAsset(AssetLoader assetLoader);
  }

  public interface IAssetBundleLoadEvent {
    void OnStart(AssetBundleLoader assetBundleLoader);
    void OnStop(AssetBundleLoader assetBundleLoader);
    /// <summary>
    /// Receives both the current progress and the change in progress.
    /// </summary>
    void OnLoading(
        AssetBundleLoader assetBundleLoader,
        float currentProgress,
        float deltaProgress,
        float time);
    void OnSuccess(AssetBundleLoader assetBundleLoader);
    void OnFailure(AssetBundleLoader assetBundleLoader, string error);
  }
}
