// Stand-in for the Google Mobile Ads service (an ad service, not rebuilt): a banner that keeps
// whether it is shown, and an interstitial that is loaded by LoadAd and closes as soon as shown.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdSize { Banner }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        /// <summary>For the host's part: the banner made last.</summary>
        public static BannerView last;
        public bool loaded;
        public bool visible = true;

        public BannerView(string p_sAdUnitId, AdSize p_eSize, AdPosition p_ePosition) { last = this; }

        public void LoadAd(AdRequest p_oRequest) { loaded = true; }
        public void Show() { visible = true; }
        public void Hide() { visible = false; }
    }

    public class InterstitialAd
    {
        /// <summary>For the host's part: how many interstitials were loaded and shown.</summary>
        public static int loadCount;
        public static int showCount;
        private bool m_bLoaded;

        public InterstitialAd(string p_sAdUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest p_oRequest)
        {
            loadCount++;
            m_bLoaded = true;
        }

        public bool IsLoaded() { return m_bLoaded; }

        public void Show()
        {
            if (!m_bLoaded) return;
            showCount++;
            m_bLoaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { m_bLoaded = false; }
    }
}
