// Stand-in for Google Mobile Ads' rewarded ad (GoogleMobileAds.Api): no ad network here; loading fails when the device is offline.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardedAd
    {
        // Whether the viewer watches the ad to the end; the host may change it.
        public static bool viewerWatchesToEnd = true;

        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd()
        {
            loaded = Application.internetReachability != NetworkReachability.NotReachable;
            if (!loaded)
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network error" });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("ad: " + adUnitId + (viewerWatchesToEnd ? " watched to the end" : " closed early"));
            if (viewerWatchesToEnd)
                OnUserEarnedReward?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
