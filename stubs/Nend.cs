// Stand-in for the Nend plug-in (NendUnityPlugin.AD, NendUnityPlugin.Common): the interstitial
// loads and reports it on a later frame. Shown, it reports the show and closes at once (a CLOSE
// click), or is clicked (DOWNLOAD) when a test set AdStandIn.ClickNextAd; then the next ad loads.
// The banner is a component that shows and hides and is never clicked.
using System;
using UnityEngine;
using NendUnityPlugin.Common;

namespace NendUnityPlugin.Common
{
    public enum NendAdInterstitialStatusCode { SUCCESS }
    public enum NendAdInterstitialClickType { CLOSE, DOWNLOAD, INFORMATION }
    public enum NendAdInterstitialShowResult
    {
        AD_SHOW_SUCCESS, AD_SHOW_ALREADY, AD_LOAD_INCOMPLETE, AD_REQUEST_INCOMPLETE,
        AD_DOWNLOAD_INCOMPLETE, AD_CANNOT_DISPLAY,
    }
}

namespace NendUnityPlugin.AD
{
    public class NendAdInterstitialLoadEventArgs : EventArgs
    {
        public NendAdInterstitialStatusCode StatusCode { get; internal set; }
    }

    public class NendAdInterstitialShowEventArgs : EventArgs
    {
        public NendAdInterstitialShowResult ShowResult { get; internal set; }
    }

    public class NendAdInterstitialClickEventArgs : EventArgs
    {
        public NendAdInterstitialClickType ClickType { get; internal set; }
    }

    public class NendAdInterstitial
    {
        public static readonly NendAdInterstitial Instance = new NendAdInterstitial();

        bool m_Loaded;

        public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
        public event EventHandler<NendAdInterstitialShowEventArgs> AdShown;
        public event EventHandler<NendAdInterstitialClickEventArgs> AdClicked;

        public void Load(string apiKey, string spotId)
        {
            Engine.Later(ReportLoaded);
        }

        void ReportLoaded()
        {
            m_Loaded = true;
            AdLoaded?.Invoke(this, new NendAdInterstitialLoadEventArgs { StatusCode = NendAdInterstitialStatusCode.SUCCESS });
        }

        public void Show()
        {
            bool shown = m_Loaded;
            m_Loaded = false;
            bool click = shown && AdStandIn.TakeClick();
            NendAdInterstitialShowResult result = shown
                ? NendAdInterstitialShowResult.AD_SHOW_SUCCESS : NendAdInterstitialShowResult.AD_LOAD_INCOMPLETE;
            Engine.Later(() =>
            {
                AdShown?.Invoke(this, new NendAdInterstitialShowEventArgs { ShowResult = result });
                if (!shown) return;
                NendAdInterstitialClickType type = click ? NendAdInterstitialClickType.DOWNLOAD : NendAdInterstitialClickType.CLOSE;
                AdClicked?.Invoke(this, new NendAdInterstitialClickEventArgs { ClickType = type });
                Engine.Later(ReportLoaded);
            });
        }
    }

    public class NendAdBanner : MonoBehaviour
    {
        public event EventHandler AdClicked;

        public void Show() { }
        public void Hide() { }
        public void Resume() { }
    }
}
