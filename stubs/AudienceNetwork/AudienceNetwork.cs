// Stand-in for the Audience Network ads SDK: an ad loads on the next frame; a shown interstitial
// prints a line and closes; a shown rewarded video plays to its end, reports it complete, then
// closes. Its RewardedVideoAd also carries the bIsRVComplete flag that the game reads.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBAdBridgeCallback();
    public delegate void FBAdBridgeErrorCallback(string error);

    public abstract class AdBase : IDisposable
    {
        public string PlacementId { get; }
        protected bool loaded, disposed;
        protected AdBase(string placementId) { PlacementId = placementId; }
        public void Register(GameObject gameObject) { }
        public bool IsValid() => loaded && !disposed;
        public void Dispose() { disposed = true; loaded = false; }
    }

    public sealed class InterstitialAd : AdBase
    {
        public FBAdBridgeCallback InterstitialAdDidLoad;
        public FBAdBridgeErrorCallback InterstitialAdDidFailWithError;
        public FBAdBridgeCallback InterstitialAdWillLogImpression;
        public FBAdBridgeCallback InterstitialAdDidClick;
        public FBAdBridgeCallback interstitialAdDidClose;
        public FBAdBridgeCallback interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId) : base(placementId) { }

        public bool LoadAd()
        {
            // Loading always succeeds one frame later, so the failure callback never fires. The
            // real SDK reports failed loads through it.
            PlayerLoop.RunLater(() => { if (disposed) return; loaded = true; InterstitialAdDidLoad?.Invoke(); }, 0f);
            return true;
        }

        public bool Show()
        {
            if (!IsValid()) return false;
            loaded = false;
            Stubs.SdkLog.Write("AudienceNetwork", "interstitial " + PlacementId);
            InterstitialAdWillLogImpression?.Invoke();
            PlayerLoop.RunLater(() => interstitialAdDidClose?.Invoke(), 0f);
            return true;
        }
    }

    public sealed class RewardedVideoAd : AdBase
    {
        /// <summary>Set by the game's handlers when the video has earned its reward.</summary>
        public bool bIsRVComplete;

        public FBAdBridgeCallback RewardedVideoAdDidLoad;
        public FBAdBridgeErrorCallback RewardedVideoAdDidFailWithError;
        public FBAdBridgeCallback RewardedVideoAdWillLogImpression;
        public FBAdBridgeCallback RewardedVideoAdDidClick;
        public FBAdBridgeCallback RewardedVideoAdComplete;
        public FBAdBridgeCallback RewardedVideoAdDidClose;
        public FBAdBridgeCallback rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId) : base(placementId) { }

        public bool LoadAd()
        {
            PlayerLoop.RunLater(() => { if (disposed) return; loaded = true; RewardedVideoAdDidLoad?.Invoke(); }, 0f);
            return true;
        }

        public bool Show()
        {
            if (!IsValid()) return false;
            loaded = false;
            Stubs.SdkLog.Write("AudienceNetwork", "rewarded video " + PlacementId + " plays to its end");
            RewardedVideoAdWillLogImpression?.Invoke();
            // Every video counts as watched to the end. In the real SDK the player can close
            // early, and Complete does not fire then.
            PlayerLoop.RunLater(() =>
            {
                RewardedVideoAdComplete?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            }, 0f);
            return true;
        }
    }
}
