// Stand-in for the Audience Network (Facebook) plug-in: an interstitial that loads and reports it on
// a later frame. Shown, it logs an impression and closes at once, as if dismissed, or is clicked
// first (InterstitialAdDidClick) when a test set AdStandIn.ClickNextAd.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd : IDisposable
    {
        bool m_Loaded;
        bool m_Disposed;

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;

        public InterstitialAd(string placementId) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            Engine.Later(() =>
            {
                if (m_Disposed) return;
                m_Loaded = true;
                InterstitialAdDidLoad?.Invoke();
            });
        }

        public void Show()
        {
            if (!m_Loaded || m_Disposed) return;
            m_Loaded = false;
            bool click = AdStandIn.TakeClick();
            Engine.Later(() =>
            {
                if (m_Disposed) return;
                InterstitialAdWillLogImpression?.Invoke();
                if (click) InterstitialAdDidClick?.Invoke();
                InterstitialAdDidClose?.Invoke();
            });
        }

        public void Dispose() { m_Disposed = true; }
    }
}
