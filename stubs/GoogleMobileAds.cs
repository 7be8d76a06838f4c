// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): a banner and an interstitial that load and
// report it on a later frame. A shown interstitial opens and closes at once, as if dismissed, or is
// clicked first (OnAdLeavingApplication) when a test set AdStandIn.ClickNextAd.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is dropped in this stub; the real builder adds it to the request so
            /// that device is served test ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        bool m_Destroyed;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() => { if (!m_Destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        /// <summary>
        /// Show and Hide do nothing in this stub, and OnAdFailedToLoad is never raised; the real
        /// banner shows or hides its view and reports failed loads.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public void Destroy() { m_Destroyed = true; }
    }

    public class InterstitialAd
    {
        bool m_Loaded;
        bool m_Destroyed;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() =>
            {
                if (m_Destroyed) return;
                m_Loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded || m_Destroyed) return;
            m_Loaded = false;
            bool click = AdStandIn.TakeClick();
            Engine.Later(() =>
            {
                if (m_Destroyed) return;
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                if (click) OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy() { m_Destroyed = true; }
    }
}
