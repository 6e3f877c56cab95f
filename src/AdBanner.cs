/*
 * Loads a banner three seconds after the component starts and shows it once the launcher reports
 * it loaded. Closing is passed straight to the launcher, and the other ad events are ignored.
 */
using System.Collections;
using UnityEngine;
using JALNEDOR.Ad;


public class AdBanner : AdEventBase
{
	[SerializeField]
	AdLauncher adLauncher;

	void Start() {
		ShowAd();
	}

	public void ShowAd() {
		StartCoroutine(BannerShow());
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the load never starts.
	/// </summary>
	IEnumerator BannerShow() {
		yield return new WaitForSeconds(3.0f);
		adLauncher.LoadAd();
	}

	public void CloseAd() {
		adLauncher.CloseAd();
	}

	public override void OnAdLoaded(params object[] args) {
		adLauncher.ShowAd();
	}

	public override void OnAdFailedToLoad(params object[] args)
	{
	}

	public override void OnAdOpening(params object[] args)
	{
	}

	public override void OnAdClosed(params object[] args)
	{
	}

	public override void OnAdLeavingApplication(params object[] args)
	{
	}

	public override void OnAdRewarded(params object[] args)
	{
	}
}
