using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

public enum AdsLoadState
{
    RewardSuccess,
    Declined,
    LoadFailed,
}

/// <summary>
/// Loads and shows rewarded ads, one loaded ad kept per ad unit.
/// </summary>
public static class AdManager
{
    /// <summary>
    /// No purchase exists in this code, so nobody is VIP.
    /// </summary>
    public static bool isVIP;

    private static readonly Dictionary<string, RewardedAd> rewardedAds = new Dictionary<string, RewardedAd>();

    public static void PreloadRewardedAds(string adUnitId)
    {
        RewardedAd ad;
        if (rewardedAds.TryGetValue(adUnitId, out ad) && ad.IsLoaded())
        {
            return;
        }

        ad = new RewardedAd(adUnitId);
        ad.OnAdFailedToLoad += (sender, args) => Debug.Log("rewarded ad failed to load: " + args.Message);
        ad.LoadAd();
        rewardedAds[adUnitId] = ad;
    }

    /// <summary>
    /// Shows a loaded ad, loading one first if needed; the callback gets RewardSuccess when the
    /// viewer watched to the end, Declined when closed early, LoadFailed when no ad could load.
    /// </summary>
    public static void ShowRewardedAds(string adUnitId, Action<AdsLoadState> callback)
    {
        PreloadRewardedAds(adUnitId);
        var ad = rewardedAds[adUnitId];
        if (!ad.IsLoaded())
        {
            callback(AdsLoadState.LoadFailed);
            return;
        }

        bool isRewarded = false;
        ad.OnUserEarnedReward += (sender, args) => isRewarded = true;
        ad.OnAdClosed += (sender, args) => callback(isRewarded ? AdsLoadState.RewardSuccess : AdsLoadState.Declined);
        ad.Show();
    }

    public static void ShowAdsLoadFailedSystemPopup()
    {
        NativeDialog.Show("Video unavailable", "The video could not be loaded. Please check your connection and try again.");
    }
}
