/*
 * Loads and shows one ad for a placement. LoadAd asks AdManager.Judge which ad unit serves the
 * spot and loads it on the ad network; ShowAd shows it and CloseAd closes it. Each network event
 * arrives in a later frame and goes to the IAdEvent components on this GameObject and to the
 * listeners passed to LoadAd and ShowAd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad
{
    public class AdLauncher : MonoBehaviour
    {
        [SerializeField]
        protected int _spot;

        private AppLovinAd _adView;
        private readonly List<IAdEvent> _listeners = new List<IAdEvent>();

        public object CurrenrtAdView { get { return _adView; } }

        public void LoadAd(params IAdEvent[] adEvents)
        {
            _listeners.Clear();
            _listeners.AddRange(adEvents);

            // With no entry for the spot the ad unit id is empty, and the network answers no fill.
            AdParameter adParameter = AdManager.Judge(_spot);
            AppLovinAd adView = new AppLovinAd(adParameter != null && adParameter.adId != null ? adParameter.adId.Id : null);
            _adView = adView;
            adView.Load(loaded => Send(adView, e =>
            {
                if (loaded) e.OnAdLoaded(adView);
                else e.OnAdFailedToLoad(adView);
            }));
        }

        public void ShowAd(params IAdEvent[] adEvents)
        {
            _listeners.AddRange(adEvents);

            AppLovinAd adView = _adView;
            adView.Show(
                () => Send(adView, e => e.OnAdOpening(adView)),
                () => Send(adView, e => e.OnAdRewarded(adView)),
                () => Send(adView, e => e.OnAdClosed(adView)));
        }

        public void CloseAd()
        {
            if (_adView != null)
            {
                _adView.Close();
            }
        }

        private void Send(AppLovinAd adView, Action<IAdEvent> action)
        {
            // Events of an ad that a newer LoadAd replaced, or that arrive after this object was
            // destroyed, go nowhere.
            if (this == null || adView != _adView)
            {
                return;
            }
            List<IAdEvent> adEvents = new List<IAdEvent>(GetComponents<IAdEvent>());
            foreach (IAdEvent adEvent in _listeners)
            {
                if (!adEvents.Contains(adEvent))
                {
                    adEvents.Add(adEvent);
                }
            }
            foreach (IAdEvent adEvent in adEvents)
            {
                action(adEvent);
            }
        }
    }
}
