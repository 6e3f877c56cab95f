/*
 * Downloads one bundle through an AssetBundleManager, shows its progress counts in six UI labels
 * and adds one icon for each loaded sprite. Start builds the manager with this component as its
 * event listener, so the manager then drives everything through the interface callbacks. Every
 * progress, success, failure and completion callback passes the same six numbers to Text, which
 * overwrites all six labels each time, so the labels always show the latest call. OnLoadAsset is
 * the only path that makes icons: it asks the loader for a sprite and clones the template image
 * for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.AssetBundle;

public class AssetBundleManagerSample : MonoBehaviour, IAssetBundleManagerEvent
{
    /// <summary>
    /// The six counter labels must all be assigned in the Inspector, because Text writes to each
    /// one without a null check.
    /// </summary>
    [SerializeField]
    private Text _success;
    [SerializeField]
    private Text _failure;
    [SerializeField]
    private Text _current;
    [SerializeField]
    private Text _all;
    [SerializeField]
    private Text _progress;
    [SerializeField]
    private Text _time;
    /// <summary>
    /// Template image that is cloned once per sprite; the template itself is never changed, so it
    /// can stay hidden in the scene.
    /// </summary>
    [SerializeField]
    private Image _icon;

    private AssetBundleManager _assetBundleManager;

    /// <summary>
    /// Eight asset names passed as the third argument of the single load parameter, together with
    /// the bundle address and the number 1.
    /// </summary>
    private string[] _fileName = new string[]
    {
        "Wall",
        "hamster_3_16",
        "hamster_5_23",
        "hamster_1_7",
        "hamster_1_8",
        "Monster1",
        "Monster2",
        "Monster3"
    };

    private void Start()
    {
        // The manager gets this component as its event target before its Start is called, so
        // callbacks can arrive as soon as loading begins.
        _assetBundleManager = new AssetBundleManager(this, new AssetBundleLoadParameter[]{
            new AssetBundleLoadParameter(
                "http://203.0.113.10/Test/Android/image1",
                1,
                _fileName
                )
        });
        _assetBundleManager.Start(true);
    }

    /// <summary>
    /// 로드 진행시 호출되는 메서드
    /// </summary>
    /// <param name="success">로드 성공 수</param>
    /// <param name="failure">로드 실패 수</param>
    /// <param name="current">현재 로드 횟수</param>
    /// <param name="all">총 로드 횟수</param>
    /// <param name="progress">로딩 진행도</param>
    /// <param name="time">소요 시간</param>
    public void OnLoadProgress(int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    /// <summary>
    /// 로드가 성공했을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    /// <param name="success">로드 성공 수</param>
    /// <param name="failure">로드 실패 수</param>
    /// <param name="current">현재 로드 횟수</param>
    /// <param name="all">총 로드 횟수</param>
    /// <param name="progress">로딩 진행도</param>
    /// <param name="time">소요 시간</param>
    public void OnLoadSuccess(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }
    
    /// <summary>
    /// 로드가 실패했을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    /// <param name="success">로드 성공 수</param>
    /// <param name="failure">로드 실패 수</param>
    /// <param name="current">현재 로드 횟수</param>
    /// <param name="all">총 로드 횟수</param>
    /// <param name="progress">로딩 진행도</param>
    /// <param name="time">소요 시간</param>
    public void OnLoadFailure(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }
    
    /// <summary>
    /// 모든 번들 파일의 로드가 완료됐을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoaderList">AssetBundleLoader 리스트</param>
    /// <param name="success">로드 성공 수</param>
    /// <param name="failure">로드 실패 수</param>
    /// <param name="current">현재 로드 횟수</param>
    /// <param name="all">총 로드 횟수</param>
    /// <param name="progress">로딩 진행도</param>
    /// <param name="time">소요 시간</param>
    public void OnComplete(List<AssetBundleLoader> assetBundleLoaderList, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    /// <summary>
    /// 번들 파일에 포함된 에셋 로드가 완료됐을 때 호출
    /// </summary>
    /// <param name="assetLoader">번들 파일에 포함된 에셋 정보나 로드 취소(LoadCancel), 에셋 일괄 로드(LoadAll) 기능이 포함된 AssetLoader</param>
    public void OnLoadAsset(AssetLoader assetLoader)
    {
        // CreateIcon returns early on a null sprite, so an asset that yields no sprite adds no
        // icon.
        Sprite sprite = assetLoader.LoadAsset<Sprite>();

        CreateIcon(sprite);
    }

    /// <summary>
    /// Numbers are appended with default formatting, so a progress of 0.5f shows as "Progress :
    /// 0.5" and all six labels are replaced on every call.
    /// </summary>
    private void Text(int success, int failure, int current, int all, float progress, float time)
    {
        _success.text = "Success : " + success;
        _failure.text = "Failure : " + failure;
        _current.text = "Current : " + current;
        _all.text = "All : " + all;
        _progress.text = "Progress : " + progress;
        _time.text = "Time : " + time;
    }

    private void CreateIcon(Sprite sprite)
    {
        if(sprite == null)
        {
            return;
        }
        // Instantiate places the clone at the scene root, so SetParent moves it under the
        // template's parent to appear in the same container.
        Image icon = Instantiate(_icon);
        icon.transform.SetParent(_icon.transform.parent);
        // The clone copies the template's active state, so it has to be switched on here for a
        // hidden template to produce visible icons.
        icon.gameObject.SetActive(true);

        icon.sprite = sprite;
        // Naming the clone after its sprite makes each icon easy to find in the hierarchy.
        icon.gameObject.name = sprite.name;
    }
}
