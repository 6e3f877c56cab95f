/*
 * Loads one bundle through a static loader call, shows its progress as a single-bundle count and
 * then adds one icon per sprite in it. Start passes this component as the IAssetBundleLoadEvent
 * listener, so the loader drives the rest through OnLoading and OnSuccess. OnStart, OnStop and
 * OnFailure do nothing, so after a failure the labels keep their last values. Text takes every
 * value as optional, which lets each callback update only the labels it knows.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.AssetBundle;

public class AssetBundleSample : MonoBehaviour, IAssetBundleLoadEvent
{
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
    [SerializeField]
    private Image _icon;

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
        AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, "http://203.0.113.10/Test/Android/image1", 1, _fileName);
    }

    /// <summary>
    /// 번들 파일 로드가 시작됐을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    public void OnStart(AssetBundleLoader assetBundleLoader)
    {
        
    }

    /// <summary>
    /// 번들 파일 로드가 멈췄을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    public void OnStop(AssetBundleLoader assetBundleLoader)
    {
        
    }

    /// <summary>
    /// 번들 파일이 로드되는 동안 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    /// <param name="currentProgress">현재 진행도</param>
    /// <param name="deltaProgress">호출 시마다 올라가는 진행도</param>
    /// <param name="time">소요 시간</param>
    public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
    {
        // Counts stay at 0 of 1 while loading because only one bundle is requested; only progress
        // and time come from the loader.
        Text(success: 0, failure: 0, current: 1, all: 1, progress: currentProgress, time: time);
    }

    /// <summary>
    /// 번들 파일 로드가 성공하여 로컬 캐시에 저장하고 번들 파일에 포함된 에셋이 로드될 준비가 됐을 때 호출되는 메서드
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    public void OnSuccess(AssetBundleLoader assetBundleLoader)
    {
        // time is left out, so the Time label keeps the last value written by OnLoading.
        Text(
            success: 1,
            failure: 0,
            current: 1,
            all: 1,
            progress: 1);

        // LoadAllAssets returns every sprite in the bundle whatever _fileName holds; for example,
        // a bundle with eight sprites creates eight icons.
        Sprite[] sprites = assetBundleLoader.AssetBundle.LoadAllAssets<Sprite>();
        for(int i = 0, max = sprites.Length; i < max; i++)
        {
            CreateIcon(sprites[i]);
        }
    }

    /// <summary>
    /// 번들 파일 로드에 실패했을 때 호출됨
    /// </summary>
    /// <param name="assetBundleLoader">AssetBundleLoader</param>
    /// <param name="error">실패 이유</param>
    public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
    {
        
    }




    /// <summary>
    /// Each argument defaults to null and a label is rewritten only when its value is given, so
    /// Text(progress: 1) changes only the Progress label.
    /// </summary>
    private void Text(
        int? success = null,
        int? failure = null,
        int? current = null,
        int? all = null,
        float? progress = null,
        float? time = null)
    {
        if(success != null)
        {
            _success.text = "Success : " + success;
        }
        if(failure != null)
        {
            _failure.text = "Failure : " + failure;
        }
        if(current != null)
        {
            _current.text = "Current : " + current;
        }
        if(all != null)
        {
            _all.text = "All : " + all;
        }
        if(progress != null)
        {
            _progress.text = "Progress : " + progress;
        }
        if(time != null)
        {
            _time.text = "Time : " + time;
        }
    }

    private void CreateIcon(Sprite sprite)
    {
        if(sprite == null)
        {
            return;
        }
        // The clone is moved under the template's parent and switched on, because it copies the
        // template's active state.
        Image icon = Instantiate(_icon);
        icon.transform.SetParent(_icon.transform.parent);
        icon.gameObject.SetActive(true);

        icon.sprite = sprite;
        icon.gameObject.name = sprite.name;
    }
}
