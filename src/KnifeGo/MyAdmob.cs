/*
 * Keeps Google Mobile Ads interstitials, one slot per ad unit ID, and the rewarded video ad.
 * InitMe picks the ID set, initializes the SDK and starts a timer. Every 35 seconds the timer
 * requests each slot that holds no loaded ad (interstitials only while ads are on) and the
 * rewarded video if it is not loaded. ShowRewardVideo stores the caller's callback; the close
 * handler answers it with whether the reward came, and clears it.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

namespace KnifeGo
{
    public class MyAdmob : MonoBehaviour
    {
        public AdsIdKind MyIdKind = AdsIdKind.Test;
        public bool bMsgOut = true;

        /// <summary>
        /// Holds the caller waiting on the current rewarded video, from ShowRewardVideo until the
        /// close handler. It is null when no caller waits.
        /// </summary>
        private Action<bool> VideoEndCallBack;
        /// <summary>
        /// Cleared on each show and set by the reward handler, so a video closed before its reward
        /// answers false.
        /// </summary>
        private bool bRVRewarded;
        private SDKMgr clsADMgr;
        private bool bOverTime;

        private string sAppID = string.Empty;
        private List<string> lstInterID = new List<string>();
        /// <summary>
        /// Runs parallel to lstInterID: slot i holds the ad for ID i, or null before its first
        /// request.
        /// </summary>
        private List<InterstitialAd> lstInterAd = new List<InterstitialAd>();
        private string sRVID = string.Empty;
        private RewardBasedVideoAd clsRVAd;

        public void InitMe(bool OverTime, SDKMgr admgr)
        {
            bOverTime = OverTime;
            clsADMgr = admgr;
            if (bOverTime)
            {
                MyIdKind = AdsIdKind.Tornevel;
            }

            lstInterID.Clear();
            switch (MyIdKind)
            {
                // The real kinds fill three interstitial slots and the test set fills one, so slot
                // indexes above 0 exist only with real IDs.
                case AdsIdKind.Tornevel:
                case AdsIdKind.Hippo:
                    OnMsgOut("InitMe Real Ads ID");
                    sAppID = "ADMOB_APP_ID";
                    lstInterID.Add("ADMOB_INTERSTITIAL_ID_1");
                    lstInterID.Add("ADMOB_INTERSTITIAL_ID_2");
                    lstInterID.Add("ADMOB_INTERSTITIAL_ID_3");
                    sRVID = "ADMOB_REWARDED_ID_1";
                    break;
                default:
                    sAppID = "ADMOB_TEST_APP_ID";
                    lstInterID.Add("ADMOB_TEST_INTERSTITIAL_ID");
                    sRVID = "ADMOB_TEST_REWARDED_ID";
                    break;
            }

            MobileAds.Initialize(sAppID);

            lstInterAd.Clear();
            for (int i = 0; i < lstInterID.Count; i++)
            {
                // The null placeholders give one slot per ID so indexes line up, and TimelyRequest
                // loads any slot that is still null.
                lstInterAd.Add(null);
            }

            clsRVAd = RewardBasedVideoAd.Instance;
            clsRVAd.OnAdLoaded += (sender, args) =>
            {
                OnMsgOut("RV Loaded");
                clsADMgr.OnTraceEvent(ADsTraceUnitID.rw_x_loaded);
            };
            clsRVAd.OnAdRewarded += (sender, args) =>
            {
                bRVRewarded = true;
            };
            clsRVAd.OnAdClosed += (sender, args) =>
            {
                // The callback is copied and cleared before it is called. If it starts another
                // video at once, the new callback it stores is not wiped.
                Action<bool> cb = VideoEndCallBack;
                VideoEndCallBack = null;
                if (cb != null)
                {
                    cb(bRVRewarded);
                }
            };

            // The first request comes 0.2 s in, then one every 35 s. Loads are retried only on
            // this beat, so a failed load waits up to 35 s.
            InvokeRepeating("TimelyRequest", 0.2f, 35f);
        }

        private void TimelyRequest()
        {
            // With no-ads on, interstitials are not requested, but the rewarded video still is.
            if (!clsADMgr.IsNoAds())
            {
                for (int i = 0; i < lstInterID.Count; i++)
                {
                    // A request still loading at the next tick also counts as not loaded and is
                    // replaced by a new one.
                    if (lstInterAd[i] == null || !lstInterAd[i].IsLoaded())
                    {
                        LoadInterstitial(i);
                    }
                }
            }

            if (!clsRVAd.IsLoaded())
            {
                OnMsgOut("RV Require");
                clsADMgr.OnTraceEvent(ADsTraceUnitID.rw_x_require);
                clsRVAd.LoadAd(new AdRequest.Builder().Build(), sRVID);
            }
        }

        private void LoadInterstitial(int idx)
        {
            if (lstInterAd[idx] != null)
            {
                lstInterAd[idx].Destroy();
            }

            InterstitialAd ad = new InterstitialAd(lstInterID[idx]);
            ad.OnAdLoaded += (sender, args) =>
            {
                OnMsgOut("Ins X Loaded");
                clsADMgr.OnTraceEvent(ADsTraceUnitID.ins_x_loaded);
            };
            ad.OnAdClosed += (sender, args) =>
            {
                OnMsgOut("Interstitial ad did close.");
            };
            lstInterAd[idx] = ad;

            OnMsgOut("Ins X Require");
            clsADMgr.OnTraceEvent(ADsTraceUnitID.ins_x_require);
            ad.LoadAd(new AdRequest.Builder().Build());
        }

        public int GetLoadedInterIdx()
        {
            // Scans from slot 0, so the lowest loaded slot wins. A result of -1 means none is
            // ready and must not be passed to ShowInterstitial, where it would index out of range.
            for (int i = 0; i < lstInterAd.Count; i++)
            {
                if (lstInterAd[i] != null && lstInterAd[i].IsLoaded())
                {
                    return i;
                }
            }
            return -1;
        }

        public void ShowInterstitial(int idx, ADsTraceUnitID showid, ADsTraceUnitID clickid)
        {
            // An unloaded slot is skipped silently, and no show event is traced.
            if (lstInterAd[idx] != null && lstInterAd[idx].IsLoaded())
            {
                OnMsgOut("Ins Show : " + showid.ToString());
                clsADMgr.OnTraceEvent(showid);
                lstInterAd[idx].Show();
            }
        }

        public int GetLoadedRVIdx()
        {
            // There is only one rewarded ad, so the answer is 0 when it is loaded and -1
            // otherwise, the same convention as for interstitials.
            if (clsRVAd != null && clsRVAd.IsLoaded())
            {
                return 0;
            }
            return -1;
        }

        public void ShowRewardVideo(Action<bool> cb)
        {
            // With nothing loaded, the caller is answered false at once and no callback is kept.
            if (GetLoadedRVIdx() == -1)
            {
                cb(false);
                return;
            }
            VideoEndCallBack = cb;
            bRVRewarded = false;
            clsRVAd.Show();
        }

        public void ClearAds()
        {
            for (int i = 0; i < lstInterAd.Count; i++)
            {
                // Nulling the slot makes the next TimelyRequest load it afresh, unless no-ads is
                // on.
                if (lstInterAd[i] != null)
                {
                    lstInterAd[i].Destroy();
                    lstInterAd[i] = null;
                }
            }
        }

        private void OnMsgOut(string s)
        {
            // Nothing is logged while bMsgOut is off or before InitMe sets the manager.
            if (bMsgOut && clsADMgr != null)
            {
                clsADMgr.OnMsgOut("Admob", s);
            }
        }
    }
}
