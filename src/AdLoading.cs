/*
 * Shows a loading overlay around a result interstitial ad. ShowResultInterstitial does nothing
 * until OnAdLoaded has set adReady. The ShowAd coroutine then turns the overlay on, waits
 * loadingTime, shows the ad, waits forceCloseTime and turns the overlay off. The failed-load and
 * closed callbacks clear adReady and also hide the overlay, but they only store AdFinishAction,
 * and Update runs it on the next frame.
 */
using System.Collections;
using JALNEDOR.Ad;

public class AdLoading : AdEventBase
{
    [UnityEngine.Header("----- GameControllerBase -----")]
    [UnityEngine.SerializeField]
    protected AdLauncher adLancherResultIntersitital;
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject adloadingObject;
    private bool adReady = false;
    private System.Action adStartAction;
    private System.Action adFinishAction;
    private float loadingTime = 1.5f;
    private float forceCloseTime = 5.0f;

    /// <summary>
    /// Runs a pending finish action in the next frame and clears it, so each stored action fires
    /// once.
    /// </summary>
    void Update()
    {
        if (adFinishAction != null)
        {
            adFinishAction();
            adFinishAction = null;
        }
    }

    public void LoadResultInterstitial()
    {
        adLancherResultIntersitital.LoadAd();
    }

    public void ShowResultInterstitial()
    {
        if (adReady == false) return;

        StartCoroutine(ShowAd());
    }

    void AdStartAction()
    {
        adloadingObject.gameObject.SetActive(true);
    }

    void AdFinishAction()
    {
        adloadingObject.gameObject.SetActive(false);
    }

    IEnumerator ShowAd()
    {
        AdStartAction();
        yield return new UnityEngine.WaitForSeconds(loadingTime);//넉넉하게 잡은 1.5초 정도 (광고 AG의 로딩완료 체크가 뒤죽박죽)
        adLancherResultIntersitital.ShowAd();
        // The overlay is hidden at this point whether or not a close callback arrived; with the
        // defaults it stays on for at most 1.5 + 5 = 6.5 seconds.
        yield return new UnityEngine.WaitForSeconds(forceCloseTime);
        AdFinishAction();
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        adReady = false;
        adFinishAction = AdFinishAction;
    }

    public override void OnAdOpening(params object[] args)
    {
        //광고 오픈
    }

    public override void OnAdClosed(params object[] args)
    {
        adReady = false;
        adFinishAction = AdFinishAction;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    public override void OnAdRewarded(params object[] args)
    {

    }
}
