/*
 * Defines six ad lifecycle callbacks that take loosely typed arguments, plus an abstract
 * MonoBehaviour base that declares them, so a scene component such as AdMainSample can be passed
 * as the event receiver.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    public interface IAdEvent
    {
        void OnAdLoaded(params object[] args);
        void OnAdFailedToLoad(params object[] args);
        void OnAdOpening(params object[] args);
        void OnAdClosed(params object[] args);
        void OnAdLeavingApplication(params object[] args);
        void OnAdRewarded(params object[] args);
    }

    public abstract class AdEventBase : MonoBehaviour, IAdEvent
    {
        public abstract void OnAdLoaded(params object[] args);
        public abstract void OnAdFailedToLoad(params object[] args);
        public abstract void OnAdOpening(params object[] args);
        public abstract void OnAdClosed(params object[] args);
        public abstract void OnAdLeavingApplication(params object[] args);
        public abstract void OnAdRewarded(params object[] args);
    }
}
