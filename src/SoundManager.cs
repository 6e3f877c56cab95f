/*
 * Plays background music and sound effects through audio sources created lazily under a single
 * kept-alive object. Saved volume and mute settings are stored in PlayerPrefs. Initialize sets the
 * clip pool and then writes the stored settings back into the sources. Each sound-effect clip gets
 * its own source, and clips are looked up by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour 
{
    private static SoundPool _soundPool = null;

    private static SoundManager _instance;
    [SerializeField] private AudioSource _bgmSource;
    private Transform _seParent;
    private AudioSource[] _seSources;

    public static class Volume {
        private const string BgmKey = "SoundManager.Volume.BgmKey";
        private const string SeKey = "SoundManager.Volume.SeKey";

        public static void Initialize()
        {
            // Assigning each value to itself makes the setter apply the stored value, or 1.0 if
            // none is stored, to the sources and save it again.
            Bgm = Bgm;
            Se = Se;
        }

        /// <summary>
        /// BGMの音量を取得、設定します（0.0f ～ 1.0f）
        /// </summary>
        public static float Bgm {
            get {
                return PlayerPrefs.GetFloat(BgmKey, 1.0f);
            }
            set {
                SoundManager.BgmSource.volume = value;
                PlayerPrefs.SetFloat(BgmKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// SEの音量を取得、設定します（0.0f ～ 1.0f）
        /// </summary>
        public static float Se {
            get {
                return PlayerPrefs.GetFloat(SeKey, 1.0f);
            }
            set {
                // Reading SeSources here creates the effect sources if they do not exist yet, so
                // setting a volume can build them.
                for (int i = 0, i_max = SoundManager.SeSources.Length; i < i_max; i++)
                {
                    SoundManager.SeSources[i].volume = value;
                }
                PlayerPrefs.SetFloat(SeKey, value);
                PlayerPrefs.Save();
            }
        }
    }

    public static class Mute {
        private const string BgmKey = "SoundManager.Mute.BgmKey";
        private const string SeKey = "SoundManager.Mute.SeKey";

        public static void Initialize()
        {
            // Applies the stored mute flags, which default to off, in the same way as
            // Volume.Initialize.
            Bgm = Bgm;
            Se = Se;
        }

        /// <summary>
        /// BGMをミュートにするかどうかを取得、設定します
        /// </summary>
        public static bool Bgm {
            get {
                return PlayerPrefs.GetInt(BgmKey, 0) == 1;
            }
            set {
                SoundManager.BgmSource.mute = value;
                PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// SEをミュートにするかどうかを取得、設定します
        /// </summary>
        public static bool Se {
            get {
                return PlayerPrefs.GetInt(SeKey, 0) == 1;
            }
            set {
                for (int i = 0, i_max = SoundManager.SeSources.Length; i < i_max; i++)
                {
                    SoundManager.SeSources[i].mute = value;
                }
                PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }

    public static void Initialize(SoundPool soundPool)
    {
        SoundManager.SoundPool = soundPool;
        SoundManager.Volume.Initialize();
        SoundManager.Mute.Initialize();
    }

    private static SoundPool SoundPool {
        get {
            // Falls back to the pool asset in Resources named after the type when Initialize has
            // not set one.
            if (_soundPool == null)
            {
                _soundPool = Resources.Load<SoundPool>(typeof(SoundPool).Name);
            }
            return _soundPool;
        }

        set {
            _soundPool = value;
        }
    }

    private static SoundManager Instance {
        get {
            if (_instance == null)
            {
                // Uses an existing manager in the scene if there is one. Otherwise it builds a new
                // object that also carries an AudioListener, and in play mode keeps it across
                // scene loads.
                _instance = GameObject.FindObjectOfType<SoundManager>();

                if (_instance == null)
                {
                    GameObject instanceObj = new GameObject(typeof(SoundManager).Name);
                    _instance = instanceObj.AddComponent<SoundManager>();
                    instanceObj.AddComponent<AudioListener>();
                }

                if (Application.isPlaying && _instance != null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    private static GameObject CreateGameObject(string name, Transform parent = null)
    {
        GameObject newGameObject = new GameObject(name);
        if (parent != null)
        {
            newGameObject.transform.SetParent(parent);
        }
        return newGameObject;
    }

    private static T CreateComponent<T>(string name, Transform parent = null) where T : Component
    {
        GameObject newGameObject = CreateGameObject(name, parent);
        return newGameObject.AddComponent<T>();
    }

    private static AudioSource BgmSource {
        get {
            if (Instance._bgmSource == null)
            {
                Instance._bgmSource = CreateComponent<AudioSource>("Bgm", Instance.transform);
                Instance._bgmSource.loop = true;
                Instance._bgmSource.playOnAwake = false;
            }
            return Instance._bgmSource;
        }
    }

    public static AudioSource[] SeSources {
        get {
            if (Instance._seSources == null)
            {
                if (Instance._seParent == null)
                {
                    Instance._seParent = CreateGameObject("Se", Instance.transform).transform;
                }

                // One source per clip, at the same index as in the pool, each named after its
                // clip.
                Instance._seSources = new AudioSource[SoundPool.Se.Length];
                for (int i = 0, i_max = Instance._seSources.Length; i < i_max; i++)
                {
                    Instance._seSources[i] = CreateComponent<AudioSource>(SoundPool.Se[i].name, Instance._seParent);
                    Instance._seSources[i].clip = SoundPool.Se[i];
                    Instance._seSources[i].loop = false;
                    Instance._seSources[i].playOnAwake = false;
                }
            }
            return Instance._seSources;
        }
    }

    public static void PlayBgm(string name)
    {
        // Asking for the music that is already loaded does nothing and does not restart it. A name
        // that is not in the pool leaves the current music playing.
        if ((BgmSource.clip != null) && (BgmSource.clip.name == name))
        {
            return;
        }

        for (int i = 0, i_max = SoundPool.Bgm.Length; i < i_max; i++)
        {
            if (SoundPool.Bgm[i].name == name)
            {
                BgmSource.Stop();
                BgmSource.clip = SoundPool.Bgm[i];
                BgmSource.Play();
                break;
            }
        }
    }

    public static void PlaySe(string name, bool checkIsPlay = false)
    {
        for (int i = 0, i_max = SeSources.Length; i < i_max; i++)
        {
            if (SeSources[i].clip.name == name)
            {
                // With checkIsPlay, a source that is already playing is skipped and the search
                // goes on to later sources with the same clip name. Without it, the first match is
                // played.
                if (!checkIsPlay || !SeSources[i].isPlaying)
                {
                    SeSources[i].PlayOneShot(SeSources[i].clip);
                    break;
                }
            }
        }
    }

    public static void PlaySe(string name, float pitch, float delay)
    {
        for (int i = 0, i_max = SeSources.Length; i < i_max; i++)
        {
            if (SeSources[i].clip.name == name)
            {
                // The pitch stays set on the source, so later plays of the same effect use it too.
                SeSources[i].pitch = pitch;
                SeSources[i].PlayDelayed(delay);
                break;
            }
        }
    }

    public static void StopBgm()
    {
        BgmSource.Stop();
    }

    public static void StopSe()
    {
        for (int i = 0, i_max = SeSources.Length; i < i_max; i++)
        {
            SeSources[i].Stop();
        }
    }

    public static void StopSe(string name)
    {
        for (int i = 0, i_max = SeSources.Length; i < i_max; i++)
        {
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Stop();
                break;
            }
        }
    }
}
