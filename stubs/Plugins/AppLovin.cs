// Stand-in for the AppLovin ad SDK: initialisation and an ad unit that loads, shows, rewards and closes in later frames.
using System;
using System.Collections;
using UnityEngine;

public static class AppLovin
{
    public static bool IsInitialized { get; private set; }

    public static void InitializeSdk()
    {
        IsInitialized = true;
        Debug.Log("AppLovin.InitializeSdk");
    }
}

// One ad of an ad unit. A unit fills only when the SDK is initialised and the unit id is set.
public class AppLovinAd
{
    // Seconds a shown ad plays before it rewards and closes by itself.
    public const float PlayTime = 2f;

    private static MonoBehaviour _host;
    private Action _closed;

    private readonly string _adUnitId;
    private bool _loaded, _showing;

    public AppLovinAd(string adUnitId)
    {
        _adUnitId = adUnitId;
    }

    public void Load(Action<bool> done)
    {
        Host.StartCoroutine(Later(0f, () =>
        {
            _loaded = AppLovin.IsInitialized && !string.IsNullOrEmpty(_adUnitId);
            done(_loaded);
        }));
    }

    public void Show(Action opened, Action rewarded, Action closed)
    {
        if (!_loaded || _showing) return;
        _loaded = false;
        _showing = true;
        _closed = closed;
        Host.StartCoroutine(Later(0f, opened));
        Host.StartCoroutine(Later(PlayTime, () =>
        {
            if (!_showing) return;
            rewarded();
            Close();
        }));
    }

    public void Close()
    {
        if (!_showing) return;
        _showing = false;
        Host.StartCoroutine(Later(0f, _closed));
    }

    private static IEnumerator Later(float seconds, Action action)
    {
        yield return null;
        if (seconds > 0f) yield return new WaitForSecondsRealtime(seconds);
        action();
    }

    private static MonoBehaviour Host
    {
        get
        {
            if (_host == null)
            {
                GameObject gameObject = new GameObject("AppLovin");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                _host = gameObject.AddComponent<AppLovinHost>();
            }
            return _host;
        }
    }

    private class AppLovinHost : MonoBehaviour { }
}
