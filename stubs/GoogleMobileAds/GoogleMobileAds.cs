// Stand-in for the Google Mobile Ads SDK: an ad loads on the next frame; a shown interstitial
// prints a line and closes; a shown rewarded video plays to its end, rewards, then closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Stubs.SdkLog.Write("AdMob", "initialized " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // Loading here always succeeds on the next frame; the real SDK fetches the ad over the
            // network and may fail.
            PlayerLoop.RunLater(() => { if (destroyed) return; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }, 0f);
        }
        public bool IsLoaded() => loaded && !destroyed;
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            Stubs.SdkLog.Write("AdMob", "interstitial " + adUnitId);
            PlayerLoop.RunLater(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 0f);
        }
        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        string adUnitId;
        bool loaded;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            PlayerLoop.RunLater(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }, 0f);
        }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Stubs.SdkLog.Write("AdMob", "rewarded video " + adUnitId + " plays to its end");
            PlayerLoop.RunLater(() =>
            {
                // Every video here rewards and then closes; the real SDK rewards only a player who
                // watches to the end.
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }, 0f);
        }
    }
}
