/*
 * A sample screen that loads and shows an ad through AdLauncher and logs each ad event. It passes
 * itself to LoadAd as the event receiver. Callbacks and button actions add lines to _temp, and
 * Update prepends that buffer to the on-screen log once per frame, so the newest entries appear at
 * the top. While an ad loads, _update spins an image until the load succeeds or fails.
 */
using JALNEDOR.Ad;
using UnityEngine;
using UnityEngine.UI;

public class AdMainSample : AdEventBase
{
    [SerializeField]
    protected AdLauncher _adLauncher;
    [SerializeField]
    protected Image _image;
    [SerializeField]
    protected Text _log;
    /// <summary>
    /// A per-frame action, set to Loading while an ad loads and cleared by the load result
    /// callbacks.
    /// </summary>
    protected System.Action _update;
    protected string _temp = string.Empty;

    private void Update()
    {
        _update?.Invoke();

        if (!string.IsNullOrEmpty(_temp))
        {
            _log.text = _temp + "\n" + _log.text;
            _temp = string.Empty;
        }
    }

    private void Loading()
    {
        // Rotates two degrees per frame, so the spin speed follows the frame rate.
        _image.transform.Rotate(0f, 0f, 2f);
    }

    public void Load()
    {
        _update = Loading;
        _adLauncher.LoadAd(this);
        // Each entry reads as the current ad view's type name, a colon and the step.
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : LoadAd\n" + _temp;
    }

    public void Show()
    {
        _adLauncher.ShowAd();
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : ShowAd\n" + _temp;
    }

    public void SwitchActive(GameObject g)
    {
        if (g != null)
        {
            g.SetActive(!g.activeSelf);
        }
    }

    public override void OnAdLoaded(params object[] args)
    {
        Debug.Log("########## OnAdLoaded");
        _update = null;
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLoaded\n" + _temp;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        Debug.Log("########## OnAdFailedToLoad");
        _update = null;
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdFailedToLoad\n" + _temp;
    }

    public override void OnAdOpening(params object[] args)
    {
        Debug.Log("########## OnAdOpening");
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdOpening\n" + _temp;
    }

    public override void OnAdClosed(params object[] args)
    {
        Debug.Log("########## OnAdClosed");
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdClosed\n" + _temp;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
        Debug.Log("########## OnAdLeavingApplication");
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLeavingApplication\n" + _temp;
    }

    public override void OnAdRewarded(params object[] args)
    {
        Debug.Log("########## OnAdRewarded");
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdRewarded\n" + _temp;
    }
}
