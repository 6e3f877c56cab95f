/*
 * Wraps a rewarded video ad launcher. LoadAd requests an ad, OnAdLoaded marks it ready, and ShowAd
 * plays it and stores the reward callback. Update runs that callback once OnAdRewarded has set
 * adReward. The public adReady and load flags are reset by the closed and failed-load callbacks.
 */
using System.Collections;
using JALNEDOR.Ad;

public class AdVideo : AdEventBase
{
    [UnityEngine.SerializeField]
    protected AdLauncher adLancher;

    [UnityEngine.HideInInspector]
    public bool adReady = false;
    private bool init = false;
    [UnityEngine.HideInInspector]
    public bool load = false;

    private System.Action adRewardAction;
    private bool adReward;

    /// <summary>
    /// LoadAd is ignored for the first three seconds after Start, because init stays false until
    /// then.
    /// </summary>
    IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(3.0f);
        init = true;
    }

    void Update()
    {
        // The reward runs only when both the flag and an action are present, in whichever order
        // they arrive; both are then cleared so the action runs once.
        if (adReward)
        {
            if (adRewardAction != null)//보상이 늦게 들어옴 주의
            {
                adReward = false;
                adRewardAction();
                adRewardAction = null;
            }
        }
    }

    public void LoadAd()
    {
        if (init == false) return;

        adReady = false;
        load = true;
        adLancher.LoadAd();
    }

	public void ShowAd(System.Action adRewardAction)
    {
        if (adReady == false) return;
        adLancher.ShowAd();
        this.adRewardAction = null;
        this.adRewardAction = adRewardAction;
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        adReady = false;
        load = false;
    }

    public override void OnAdOpening(params object[] args)
    {

    }
    public override void OnAdClosed(params object[] args)
    {
        adReady = false;
        load = false;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {

    }

    public override void OnAdRewarded(params object[] args)
    {
        adReward = true;
    }
}
