/*
 * Loads an ad configuration when the game starts and answers which ad to show for a placement. A
 * startup hook creates a persistent object that runs two coroutines. The first downloads the list,
 * caches the raw JSON in PlayerPrefs, then falls back to that cache and then to inspector defaults
 * before it sets AdStatus and raises OnLoaded. The second posts the device advertising ID once.
 * Judge reads the static AdView that the first coroutine fills, so it returns null until loading
 * has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace JALNEDOR.Ad
{
    public class AdManager : ScriptableObject
    {
        [SerializeField]
        private string _url;
        [SerializeField]
        private AdParameter[] _useDefaultData;
        [SerializeField]
        private bool _useLastData = true;

        public static AdInformation AdView { get; private set; }

        public static AdStatus AdStatus
        {
            get
            {
                return _adStatus;
            }
            private set
            {
                _adStatus = value;
            }
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers need only a null check to see that
        /// no ads are available.
        /// </summary>
        public static AdParameter[] AdParameter { get 
            {
                if(AdView == null || 
                    AdView.adList == null || AdView.adList.Length == 0)
                {
                    return null;
                }
                else
                {
                    return AdView.adList;
                }
            } }

        public static Action<AdInformation> OnLoaded;

        private static AdManager _instance;
        private static AdManager Instance
        {
             get
            {
                if (_instance == null)
                {
                    // The asset must sit at Resources/Ad/AdManager. The URL and fallback settings
                    // all come from that asset.
                    _instance = Resources.Load<AdManager>("Ad/AdManager");
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs once at startup. A ScriptableObject cannot run coroutines, so a GameObject that
        /// survives scene loads hosts them.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void RuntimeInitializeOnLoadMethod()
        {
            GameObject gameObject = new GameObject("Ad Thread");
            UnityEngine.Object.DontDestroyOnLoad(gameObject);

            _thread = gameObject.AddComponent<AdThread>();

            _thread.StartCoroutine(GetAdListThread(Instance._url + "/Ad/GetAdList"));
            // AdvertisingId is read here, when the coroutine is created, not later inside it.
            _thread.StartCoroutine(InsertAdvertisingIdThread(Instance._url + "/Ad/InsertAdvertisingId", AdvertisingId));
        }

        private static MonoBehaviour _thread;

        private static AdStatus _adStatus = AdStatus.Loading;
        private const string LastDataKey = "AdManager.LastData";
        /// <summary>
        /// The last non-empty server response, kept between launches. Save flushes it to disk
        /// straight away.
        /// </summary>
        private static string LastData
        {
            get
            {
                return PlayerPrefs.GetString(LastDataKey, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(LastDataKey, value);
                PlayerPrefs.Save();
            }
        }

        private static IEnumerator GetAdListThread(string url)
        {
            WWW www = new WWW(url);

            // Polls once per frame until the request completes, then leaves the loop on both
            // success and error.
            while (true)
            {
                if (www.isDone)
                {
                    string log = "AdManager Url : " + url;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        string text = www.text;

                        log += "\n" + text;

                        // A body that does not parse (an error page) is neither used nor cached.
                        try
                        {
                            AdView = JsonUtility.FromJson<AdInformation>(text);

                            if(!string.IsNullOrEmpty(text))
                            {
                                LastData = text;
                            }
                        }
                        catch (Exception e)
                        {
                            log += "\n" + e.Message;
                        }

                        Debug.Log(log);
                    }
                    else
                    {
                        log += "\n" + www.error;

                        Debug.LogError(log);
                    }
                    break;
                }

                yield return null;
            }
            www.Dispose();

            // The fallback order is server data, then the cached copy if _useLastData is set, then
            // the inspector defaults. Each step runs only while the list is still missing or
            // empty.
            if (AdView == null ||
                AdView.adList == null || AdView.adList.Length == 0)
            {
                if(Instance._useLastData)
                {
                    string lastData = LastData;
                    if (!string.IsNullOrEmpty(lastData))
                    {
                        AdView = JsonUtility.FromJson<AdInformation>(lastData);
                    }
                }
            }

            if (AdView == null ||
                AdView.adList == null || AdView.adList.Length == 0)
            {
                if (Instance._useDefaultData != null &&
                    Instance._useDefaultData.Length != 0)
                {
                    AdView = new AdInformation(Instance._useDefaultData);
                }
            }

            // Loaded means only that AdView is non-null, which can happen with an empty list.
            // OnLoaded fires in both cases.
            if (AdView == null)
            {
                AdStatus = AdStatus.FailedToLoad;
            }
            else
            {
                AdStatus = AdStatus.Loaded;
            }

            if(OnLoaded!=null)
            {
                OnLoaded.Invoke(AdView);
            }
        }

        public static AdParameter Judge(int spot)
        {
            return Judge(spot, AdView);
        }

        /// <summary>
        /// Picks among active entries for this spot whose JudgeLanguage returns true. Each entry
        /// rolls against the share still left out of 100. For example, with eligible entries of 30
        /// and 50 percent, the first is taken on a roll of 30 or less from 0–100, about 30% of the
        /// time. Otherwise total becomes 70, and the second wins on 50 or less from 0–70, about 50%
        /// overall. The remaining 20% returns null.
        /// </summary>
        private static AdParameter Judge(int spot, AdInformation adInfomation)
        {
            if(adInfomation == null ||
                adInfomation.adList == null || adInfomation.adList.Length == 0)
            {
                return null;
            }

            float total = 100;

            for (int i = 0, count = adInfomation.adList.Length; i < count; i++)
            {
                AdParameter adParameter = adInfomation.adList[i];
                if (adParameter == null ||
                    adParameter.active == false ||
                    adParameter.spot != spot ||
                    adParameter.JudgeLanguage() == false)
                {
                    continue;
                }
                // The float overload of Random.Range can return either end of the range.
                float rate = UnityEngine.Random.Range(0, total);
                if (rate <= adParameter.percent)
                {
                    return adParameter;
                }
                else
                {
                    total -= adParameter.percent;
                }
            }

            return null;
        }

        private static IEnumerator InsertAdvertisingIdThread(string url, string advertisingId)
        {
            string log = "AdManager Url : " + url;

            log += "\nAdManager advertisingId : " + advertisingId;

            // This flag is set only after a successful post. A failed or skipped attempt therefore
            // tries again on the next launch, and after one success the ID is never sent again.
            string key = "JALNEDOR.User.InsertAdvertisingId";

            if (string.IsNullOrEmpty(advertisingId) || PlayerPrefs.GetInt(key, 0) == 1)
            {
                log += "\nPlayerPrefs.GetInt(key, 0) : " + PlayerPrefs.GetInt(key, 0);

                Debug.Log(log);

                yield break;
            }

            WWWForm form = new WWWForm();

            form.AddField("advertisingId", advertisingId);

            WWW www = new WWW(url, form);

            while (!www.isDone)
            {
                yield return null;
            }

            if(string.IsNullOrEmpty(www.error))
            {
                PlayerPrefs.SetInt(key, 1);
                PlayerPrefs.Save();

                log += "\nSuccess";
            }
            else
            {
                log += "\nError : " + www.error;
            }
            www.Dispose();

            Debug.Log(log);
        }

        /// <summary>
        /// Calls the Android advertising-ID client through JNI on each read, passing the current
        /// Unity activity. Elsewhere there is no such client, and the ID is null.
        /// </summary>
        public static string AdvertisingId
        {
            get
            {
                if (Application.platform != RuntimePlatform.Android) return null;

                AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass clsClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");

                AndroidJavaObject infoClient = clsClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);

                return infoClient.Call<string>("getId");
            }
        }
    }
}
