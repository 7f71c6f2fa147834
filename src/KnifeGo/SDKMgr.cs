/*
 * Initialises the game's ad, analytics and sign-in wrapper components that sit on the same
 * GameObject, then routes ad requests, purchases and game events to them. InitMe must run first.
 * It settles the over-time flag, and its synchronous InitSdk call fetches and initialises each
 * wrapper before setting bIsReady, which most public entry points check before touching a wrapper.
 * The over-time flag is fixed at init and changes which ad network is tried first; it also
 * suppresses much of the event tracing. Reward-video requests name a placement, whose show, reward
 * and click trace IDs are kept in fields and read back by the video callbacks and OnVideoTap.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System;

namespace KnifeGo
{
    public class SDKMgr : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference. The first instance to run Awake or InitMe claims it, and later
        /// instances never replace it.
        /// </summary>
        public static SDKMgr Inst = null;
        public GameObject objUIAds;

        private MyAdmob clsMyAdmob = null;
        private MyGooglePlayGames clsMyGooglePlayGames = null;
        private MyUnityAds clsMyUnityAds = null;
        private MyAudience clsMyAudience = null;
        private MyTalkingData clsMyTalkingData = null;
        private MyAdjust clsMyAdjust = null;
        private FBManager clsFBManager = null;
        private MyFirebase clsMyFirebase = null;
        public UIReward clsUIReward = null;
        public GVersion clsGVersion = null;
        public IAPMgr clsIAPMgr = null;

        public List<RawImage> imgLoadFlag = new List<RawImage>();

        public Text MsgOutTxt;
        public Color clrUnable = Color.black;
        public Color clrEnable = Color.white;
        public Color clrTrying = Color.white;
        public Color clrClear = Color.white;
        /// <summary>
        /// Read once in InitMe to show or hide objUIAds.
        /// </summary>
        public bool bShowDebugUI = false;
        /// <summary>
        /// When false, OnMsgOut still formats the message but does not write it anywhere.
        /// </summary>
        public bool bShowDebugTxt = true;

        /// <summary>
        /// Year, month and day of the cutoff that CheckOverTime compares the local clock against;
        /// the time of day is fixed inside CheckOverTime.
        /// </summary>
        public int nYear = 2018;
        public int nMonth = 12;
        public int nDate = 11;

        /// <summary>
        /// Set only in InitMe. When true, AdMob ads are preferred and most show and reward tracing
        /// is skipped.
        /// </summary>
        private bool isOverTime = false;
        /// <summary>
        /// Cleared at the start of InitMe and set only at the end of InitSdk. Until then, guarded
        /// methods return early or report false to their callback.
        /// </summary>
        private bool bIsReady = false;

        /// <summary>
        /// When false, CheckOverTime returns false whatever the clock says.
        /// </summary>
        public bool bCheckOverTime = true;

        /// <summary>
        /// Knife id kept between SetIAPKnifeID and OnPurchaseComplete. A value of -1 means none,
        /// and the knife purchase cases then do nothing.
        /// </summary>
        private int nIAPKnifeId = -1;

        //从哪个界面打开Rewarded Video
        private ADsTraceUnitID eShowID = ADsTraceUnitID.unknow;
        //看完广告后的奖励
        private ADsTraceUnitID eRewardID = ADsTraceUnitID.unknow;
        //点击RewardedVideo图标
        private ADsTraceUnitID eClickID = ADsTraceUnitID.unknow;
        //间隔广告播放
        private DateTime dtIntCDTime = DateTime.Now;

        /// <summary>
        /// Channel name handed to clsGVersion during InitMe.
        /// </summary>
        private readonly string sChannel = "googleplay";

        /// <summary>
        /// Claims the singleton early so other objects can reach Inst before InitMe. The SDK
        /// wrappers are not yet initialised at that point.
        /// </summary>
        private void Awake()
        {
            if (Inst == null)
            {
                Inst = this;
            }
        }

        /// <summary>
        /// ish seeds the over-time flag. If it is already true, the date check is skipped; if
        /// false, CheckOverTime may still turn it on.
        /// </summary>
        public void InitMe(bool ish)
        {
            if (Inst == null)
            {
                Inst = this;
            }

            isOverTime = ish;
            bIsReady = false;
            objUIAds.SetActive(bShowDebugUI);

            if (!isOverTime)
            {
                isOverTime = CheckOverTime();
            }
            clsGVersion.UpdateVerStr(sChannel);
            // CallBack invokes the delegate immediately, so InitSdk finishes before InitMe
            // returns.
            CallBack(InitSdk);
        }

        private void CallBack(Action cb)
        {
            cb.Invoke();
        }

        /// <summary>
        /// Each wrapper is looked up on this GameObject only while its field is null, so repeated
        /// inits reuse the same components. Every wrapper except Google Play Games receives the
        /// over-time flag and this manager.
        /// </summary>
        private void InitSdk()
        {
            if (clsMyGooglePlayGames == null)
            {
                clsMyGooglePlayGames = GetComponent<MyGooglePlayGames>();
            }
            if (clsMyAdjust == null)
            {
                clsMyAdjust = GetComponent<MyAdjust>();
            }
            if (clsFBManager == null)
            {
                clsFBManager = GetComponent<FBManager>();
            }
            if (clsMyTalkingData == null)
            {
                clsMyTalkingData = GetComponent<MyTalkingData>();
            }
            if (clsMyAdmob == null)
            {
                clsMyAdmob = GetComponent<MyAdmob>();
            }
            if (clsMyAudience == null)
            {
                clsMyAudience = GetComponent<MyAudience>();
            }
            if (clsMyUnityAds == null)
            {
                clsMyUnityAds = GetComponent<MyUnityAds>();
            }

            // The Google Play Games wrapper is the only one initialised without the over-time flag
            // or a back-reference.
            clsMyGooglePlayGames.InitMe();

            clsMyAdjust.InitMe(isOverTime, this);
            clsFBManager.InitMe(isOverTime, this);
            clsMyTalkingData.InitMe(isOverTime, this);

            clsMyAudience.InitMe(isOverTime, this);
            clsMyAdmob.InitMe(isOverTime, this);
            clsMyUnityAds.InitMe(isOverTime, this);

            if (clsMyFirebase == null)
            {
                clsMyFirebase = GetComponent<MyFirebase>();
            }

            // Firebase is initialised last because it takes its channel string from the
            // TalkingData wrapper, which is initialised earlier.
            clsMyFirebase.InitMe(isOverTime, this, clsMyTalkingData.GetChannelStr());

            // Readiness is set only after every wrapper call above has returned.
            bIsReady = true;
        }

        /// <summary>
        /// True when the save data records a no-ads purchase or the game manager marks the player
        /// as VIP1. Only ShowInterstitial consults this; reward videos ignore it.
        /// </summary>
        public bool IsNoAds()
        {
            return GameManager.Inst.clsSaveLoadManager.clsSaveData.bNoAds || GameManager.Inst.bIsVIP1;
        }

        /// <summary>
        /// The three interstitial entry points share ShowInterstitial and pass no placement, so
        /// they cannot be told apart in tracing.
        /// </summary>
        public void ShowInterstitial_GameLose()
        {
            ShowInterstitial();
        }

        public void ShowInterstitial_GameWin()
        {
            ShowInterstitial();
        }

        public void ShowInterstitial_InGame()
        {
            ShowInterstitial();
        }

        /// <summary>
        /// idx is the loaded slot reported by the AdMob wrapper. The fixed ins_1 show and click IDs
        /// go along for the wrapper's tracing.
        /// </summary>
        private void ShowAdmobInterstitial(int idx)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyAdmob.ShowInterstitial(idx, ADsTraceUnitID.ins_1_show, ADsTraceUnitID.ins_1_click);
        }

        /// <summary>
        /// Same as the AdMob variant but uses the Audience wrapper and the ins_2 trace IDs.
        /// </summary>
        private void ShowAudienceInterstitial(int idx)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyAudience.ShowInterstitial(idx, ADsTraceUnitID.ins_2_show, ADsTraceUnitID.ins_2_click);
        }

        /// <summary>
        /// Shows at most one interstitial per call. It checks readiness, the no-ads state and a
        /// 30-second cooldown, in that order. Each wrapper reports the index of a loaded
        /// interstitial slot, or -1 when it has none.
        /// </summary>
        private void ShowInterstitial()
        {
            if (!bIsReady)
            {
                return;
            }

            if (IsNoAds())
            {
                return;
            }

            // dtIntCDTime starts at construction time, so the cooldown also covers the first 30
            // seconds after start. For example, a request 12 seconds after the last show is
            // dropped, while one at 31 seconds goes ahead.
            if (DateTime.Now.Subtract(dtIntCDTime).TotalSeconds < 30d)
            {
                return;
            }

            int audidx = clsMyAudience.GetLoadedInterIdx();
            int admobidx = clsMyAdmob.GetLoadedInterIdx();
            if (audidx == -1 && admobidx == -1)
            {
                return;
            }
            // The cooldown restarts only once at least one network has a loaded slot, just before
            // a show is attempted.
            dtIntCDTime = DateTime.Now;
            // Over time, every AdMob slot is tried before any Audience slot. Otherwise the
            // networks alternate slot by slot: Audience 0, AdMob 0, Audience 1, AdMob 1, Audience
            // 2, AdMob 2. For example, with audidx 0 and admobidx 2, this branch shows AdMob 2,
            // but the normal branch shows Audience 0.
            if (isOverTime)
            {
                if (admobidx == 0)
                {
                    ShowAdmobInterstitial(0);
                }
                else if (admobidx == 1)
                {
                    ShowAdmobInterstitial(1);
                }
                else if (admobidx == 2)
                {
                    ShowAdmobInterstitial(2);
                }
                else if (audidx == 0)
                {
                    ShowAudienceInterstitial(0);
                }
                else if (audidx == 1)
                {
                    ShowAudienceInterstitial(1);
                }
                else if (audidx == 2)
                {
                    ShowAudienceInterstitial(2);
                }
            }
            else
            {
                if (audidx == 0)
                {
                    ShowAudienceInterstitial(0);
                }
                else if (admobidx == 0)
                {
                    ShowAdmobInterstitial(0);
                }
                else if (audidx == 1)
                {
                    ShowAudienceInterstitial(1);
                }
                else if (admobidx == 1)
                {
                    ShowAdmobInterstitial(1);
                }
                else if (audidx == 2)
                {
                    ShowAudienceInterstitial(2);
                }
                else if (admobidx == 2)
                {
                    ShowAdmobInterstitial(2);
                }
            }
        }

        /// <summary>
        /// Plays an Audience reward video. The show trace and the video_show Adjust event fire here
        /// whatever the over-time flag. The reward trace fires only when the wrapper reports
        /// success and a placement was resolved; cb receives the wrapper's result in every case.
        /// </summary>
        private void ShowRVAudience(Action<bool> cb)
        {
            if (!bIsReady)
            {
                return;
            }
            OnMsgOut("SDKMgr", "clsMyAudience Video Start");
            OnTraceEvent(eShowID);
            clsMyAdjust.RunEvent("video_show");
            clsMyAudience.ShowRewardVideo((ret) =>
                {
                    if (ret && eRewardID != ADsTraceUnitID.unknow)
                    {
                        OnMsgOut("SDKMgr", "RV Reward : " + eRewardID.ToString());
                        OnTraceEvent(eRewardID);
                    }
                    OnMsgOut("SDKMgr", "clsMyAudience Video Complete");
                    cb?.Invoke(ret);
                });
        }

        /// <summary>
        /// Same flow as ShowRVAudience, except that the show and reward traces are skipped when
        /// over time.
        /// </summary>
        private void ShowRVAdmob(Action<bool> cb)
        {
            if (!bIsReady)
            {
                return;
            }
            OnMsgOut("SDKMgr", "clsMyAdmob Video Start");
            if (!isOverTime)
            {
                OnTraceEvent(eShowID);
                clsMyAdjust.RunEvent("video_show");
            }
            clsMyAdmob.ShowRewardVideo((ret) =>
                {
                    if (ret && eRewardID != ADsTraceUnitID.unknow)
                    {
                        OnMsgOut("SDKMgr", "RV Reward : " + eRewardID.ToString());
                        if (!isOverTime)
                        {
                            OnTraceEvent(eRewardID);
                        }
                    }
                    OnMsgOut("SDKMgr", "clsMyAdmob Video Complete");
                    cb?.Invoke(ret);
                });
        }

        /// <summary>
        /// Picks one loaded reward video and plays it, or gives cb false if nothing is loaded. Over
        /// time, the order is AdMob slots 0 to 2, then Unity Ads, then Audience slots 0 to 2.
        /// Otherwise, it is Audience 0 and 1, then Unity Ads, then Audience 2 and 3, then any AdMob
        /// slot. For example, in normal mode with both Audience slot 2 and Unity Ads loaded, Unity
        /// Ads is chosen.
        /// </summary>
        private void ShowRewardVideo(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }

            if (isOverTime)
            {
                if (clsMyAdmob.GetLoadedRVIdx() == 0)
                {
                    ShowRVAdmob(cb);
                }
                else if (clsMyAdmob.GetLoadedRVIdx() == 1)
                {
                    ShowRVAdmob(cb);
                }
                else if (clsMyAdmob.GetLoadedRVIdx() == 2)
                {
                    ShowRVAdmob(cb);
                }
                else if (clsMyUnityAds.IsRVLoaded())
                {
                    // Unity Ads playback sends no show trace. Its reward trace also requires not
                    // being over time, so inside this over-time branch it never fires.
                    clsMyUnityAds.ShowRewardBasedVideo((ret) =>
                        {
                            if (ret && !isOverTime && eRewardID != ADsTraceUnitID.unknow)
                            {
                                OnTraceEvent(eRewardID);
                            }
                            cb?.Invoke(ret);
                        });
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 0)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 1)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 2)
                {
                    ShowRVAudience(cb);
                }
                else
                {
                    cb?.Invoke(false);
                }
            }
            else
            {
                if (clsMyAudience.GetLoadedRVIdx() == 0)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 1)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyUnityAds.IsRVLoaded())
                {
                    // In the normal branch, the Unity Ads reward trace fires when the video
                    // succeeds and a placement was resolved; there is still no show trace.
                    clsMyUnityAds.ShowRewardBasedVideo((ret) =>
                        {
                            if (ret && !isOverTime && eRewardID != ADsTraceUnitID.unknow)
                            {
                                OnTraceEvent(eRewardID);
                            }
                            cb?.Invoke(ret);
                        });
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 2)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyAudience.GetLoadedRVIdx() == 3)
                {
                    ShowRVAudience(cb);
                }
                else if (clsMyAdmob.GetLoadedRVIdx() != -1)
                {
                    ShowRVAdmob(cb);
                }
                else
                {
                    cb?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Turns the placement name into three trace IDs by appending _show, _reward and _click and
        /// parsing each as an ADsTraceUnitID name; for instance "rw_5" yields rw_5_show,
        /// rw_5_reward and rw_5_click. The IDs are kept in fields, so each new request replaces the
        /// previous ones.
        /// </summary>
        public void ShowRewardVideo(string adwhere, Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }

            // A null or empty placement disables all three traces for this video.
            if (string.IsNullOrEmpty(adwhere))
            {
                eShowID = ADsTraceUnitID.unknow;
                eRewardID = ADsTraceUnitID.unknow;
                eClickID = ADsTraceUnitID.unknow;
            }
            else
            {
                // Enum.Parse throws for a name that is not a member. The catch logs it and resets
                // all three IDs, so a partly resolved placement never leaves mixed IDs behind.
                try
                {
                    eShowID = (ADsTraceUnitID)(Enum.Parse(typeof(ADsTraceUnitID), adwhere + "_show"));
                    eRewardID = (ADsTraceUnitID)(Enum.Parse(typeof(ADsTraceUnitID), adwhere + "_reward"));
                    eClickID = (ADsTraceUnitID)(Enum.Parse(typeof(ADsTraceUnitID), adwhere + "_click"));
                }
                catch (Exception e)
                {
                    OnMsgOut("SDKMgr", e.ToString());
                    eShowID = ADsTraceUnitID.unknow;
                    eRewardID = ADsTraceUnitID.unknow;
                    eClickID = ADsTraceUnitID.unknow;
                }
            }
            ShowRewardVideo(cb);
        }

        /// <summary>
        /// True when any of the three networks reports a loaded reward video; unlike
        /// ShowRewardVideo, no priority order applies.
        /// </summary>
        public bool IsRewardVideoFilled()
        {
            if (!bIsReady)
            {
                return false;
            }

            if (clsMyAudience.GetLoadedRVIdx() != -1)
            {
                return true;
            }
            else if (clsMyAdmob.GetLoadedRVIdx() != -1)
            {
                return true;
            }
            else if (clsMyUnityAds.IsRVLoaded())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each of these wrappers fixes a placement name and forwards cb. Readiness is checked here
        /// as well, so cb gets false before any placement is resolved.
        /// </summary>
        public void ShowVideoFromDailyReward(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            ShowRewardVideo("rw_5", cb);
        }

        public void ShowVideoHeartFullFromBossDefeated(Action<bool> cb)
        {
        }

        public void ShowVideoHeartFullFromGaming(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            ShowRewardVideo("rw_10", cb);
        }

        public void ShowVideoHeartMaxOneFromBossDefeated(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            ShowRewardVideo("rw_8", cb);
        }

        public void ShowVideoWormHoleFromMainUI(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            ShowRewardVideo("rw_6", cb);
        }

        public void ShowVideoFromTimeReward(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            ShowRewardVideo("rw_7", cb);
        }

        /// <summary>
        /// Sends a request event to TalkingData, and to Firebase when not over time, then plays the
        /// rw_4 placement. On success it shows the tomato reward UI for n and sends the matching
        /// done events. A failed or unavailable video is not reported back to the caller.
        /// </summary>
        public void ShowVideoForTomato(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_tomato");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_coin", "somewhere", "req");
            }
            ShowRewardVideo("rw_4", (ret) =>
                {
                    if (ret)
                    {
                        GameManager.Inst.ShowGotTomatoUI(n);
                        clsMyTalkingData.RunEvent("done_reward_4_tomato");
                        if (!isOverTime)
                        {
                            clsMyFirebase.RunEvent("rv_coin", "somewhere", "done");
                        }
                    }
                });
        }

        /// <summary>
        /// Same flow as ShowVideoForTomato, using the rw_3 placement and the "shop" Firebase label;
        /// the TalkingData event names are unchanged.
        /// </summary>
        public void ShowVideoForCoinsFromShop(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_tomato");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_coin", "shop", "req");
            }
            ShowRewardVideo("rw_3", (ret) =>
                {
                    if (ret)
                    {
                        GameManager.Inst.ShowGotTomatoUI(n);
                        clsMyTalkingData.RunEvent("done_reward_4_tomato");
                        if (!isOverTime)
                        {
                            clsMyFirebase.RunEvent("rv_coin", "shop", "done");
                        }
                    }
                });
        }

        /// <summary>
        /// Same flow again, using the rw_9 placement and the "lostui" Firebase label.
        /// </summary>
        public void ShowVideoForCoinsFromLoseUI(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_tomato");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_coin", "lostui", "req");
            }
            ShowRewardVideo("rw_9", (ret) =>
                {
                    if (ret)
                    {
                        GameManager.Inst.ShowGotTomatoUI(n);
                        clsMyTalkingData.RunEvent("done_reward_4_tomato");
                        if (!isOverTime)
                        {
                            clsMyFirebase.RunEvent("rv_coin", "lostui", "done");
                        }
                    }
                });
        }

        /// <summary>
        /// Uses the same rw_4 placement as ShowVideoForTomato, so both produce identical Adjust
        /// traces and differ only in the Firebase label.
        /// </summary>
        public void ShowVideoForCoinsFromMainUI(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_tomato");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_coin", "mainui", "req");
            }
            ShowRewardVideo("rw_4", (ret) =>
                {
                    if (ret)
                    {
                        GameManager.Inst.ShowGotTomatoUI(n);
                        clsMyTalkingData.RunEvent("done_reward_4_tomato");
                        if (!isOverTime)
                        {
                            clsMyFirebase.RunEvent("rv_coin", "mainui", "done");
                        }
                    }
                });
        }

        /// <summary>
        /// On success, knifeid and leftad go to the game manager's shop handler. The lambda
        /// captures them, so the values used are those passed at request time.
        /// </summary>
        public void ShowVideoForKnife(int knifeid, int leftad)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_knife");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_knife", "shop", "req");
            }
            ShowRewardVideo("rw_2", (ret) =>
                {
                    if (ret)
                    {
                        GameManager.Inst.GetADKnifeFromShop(knifeid, leftad);
                        clsMyTalkingData.RunEvent("done_reward_4_knife");
                        if (!isOverTime)
                        {
                            clsMyFirebase.RunEvent("rv_knife", "shop", "done");
                        }
                    }
                });
        }

        /// <summary>
        /// Unlike the coin flows, cb is called first and with the raw result, so the caller hears
        /// about failures too; the done events follow only on success.
        /// </summary>
        public void ShowVideoForLife(Action<bool> cb)
        {
            if (!bIsReady)
            {
                cb?.Invoke(false);
                return;
            }
            clsMyTalkingData.RunEvent("req_reward_4_life");
            if (!isOverTime)
            {
                clsMyFirebase.RunEvent("rv_life", "bossdefeated", "req");
            }
            ShowRewardVideo("rw_1", (ret) =>
                 {
                     cb?.Invoke(ret);
                     if (!ret) return;
                     clsMyTalkingData.RunEvent("done_reward_4_life");
                     if (!isOverTime)
                     {
                         clsMyFirebase.RunEvent("rv_life", "bossdefeated", "done");
                     }
                 });
        }

        /// <summary>
        /// Reads the "UserAfterAdjustNeed" entry from the saved misc data, and only the exact
        /// string "yes" counts. Any other state, including a missing key, is overwritten with "no",
        /// so the key exists after the first call.
        /// </summary>
        private bool CheckIfUserAfterAdjustNeed()
        {
            bool bret = false;
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("UserAfterAdjustNeed")
                && GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["UserAfterAdjustNeed"] == "yes")
            {
                return true;
            }
            GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["UserAfterAdjustNeed"] = "no";
            return bret;
        }

        /// <summary>
        /// 横条广告被用户点击的时候，需要调用接口来记录
        /// </summary>
        public void OnBannerTap()
        {
            if (!bIsReady)
            {
                return;
            }
            // Both tap events go out only when not over time and the saved flag reads "yes".
            if (!isOverTime && CheckIfUserAfterAdjustNeed())
            {
                clsMyAdjust.RunEvent("banner_tap");
                clsMyFirebase.RunEvent("banner_tap");
            }
        }

        /// <summary>
        /// 弹出广告被用户点击的时候，需要调用接口来记录
        /// </summary>
        public void OnInsterstitialTap()
        {
            if (!bIsReady)
            {
                return;
            }
            if (!isOverTime && CheckIfUserAfterAdjustNeed())
            {
                clsMyAdjust.RunEvent("interstitial_tap");
                clsMyFirebase.RunEvent("interstitial_tap");
            }
        }

        /// <summary>
        /// 视频广告被用户点击的时候，需要调用接口来记录
        /// </summary>
        public void OnVideoTap()
        {
            if (!bIsReady)
            {
                return;
            }
            // When not over time, only the Adjust tap depends on the saved flag. The click trace
            // needs a placement resolved by the last ShowRewardVideo request, and the Firebase tap
            // is sent unconditionally.
            if (!isOverTime)
            {
                if (CheckIfUserAfterAdjustNeed())
                {
                    clsMyAdjust.RunEvent("video_tap");
                }
                if (eClickID != ADsTraceUnitID.unknow)
                {
                    OnMsgOut("SDKMgr", "RV Click : " + eClickID.ToString());
                    OnTraceEvent(eClickID);
                }
                clsMyFirebase.RunEvent("video_tap");
            }
        }

        /// <summary>
        /// Builds a local date-time from nYear, nMonth and nDate plus a fixed time of day, and
        /// returns true once the local clock is past it. Convert.ToDateTime parses with the current
        /// culture and throws if the parts do not form a valid date.
        /// </summary>
        private bool CheckOverTime()
        {
            bool bRet = false;
            if (bCheckOverTime)
            {
                DateTime nowTIme = System.DateTime.Now;
                string c = nYear + "-" + nMonth + "-" + nDate + " 01:30:30";
                DateTime targetTime = Convert.ToDateTime(c);

                if (nowTIme > targetTime)
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// 日志窗口的取代方法
        /// </summary>
        /// <param name="s"></param>
        public void OnMsgOut(string from, string s)
        {
            // Each line is prefixed with its source and the current local time. Once the text
            // holds more than 2000 characters, the next message replaces all of it instead of
            // appending, which bounds its length.
            string ss = from + " " + System.DateTime.Now.ToString() + ": " + s;
            if (bShowDebugTxt)
            {
                if (MsgOutTxt.text.Length > 2000)
                {
                    MsgOutTxt.text = ss;
                }
                else
                {
                    MsgOutTxt.text += "\n" + ss;
                }
            }
        }

        /// <summary>
        /// Clears only while the text object is active; an inactive log keeps its contents.
        /// </summary>
        public void OnCleanMsg()
        {
            if (MsgOutTxt.gameObject.activeSelf)
            {
                MsgOutTxt.text = string.Empty;
            }
        }

        /// <summary>
        /// Asks each of the three ad wrappers to clear its ads; does nothing before initialisation
        /// completes.
        /// </summary>
        public void ClearAdsAll()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyAdmob.ClearAds();
            clsMyUnityAds.ClearAds();
            clsMyAudience.ClearAds();
        }

        public void ReOpenAdsAll()
        {
        }

        #region IAP
        /// <summary>
        /// Call this before starting a knife purchase. OnPurchaseComplete reads the id and then
        /// resets it to -1.
        /// </summary>
        public void SetIAPKnifeID(int id)
        {
            nIAPKnifeId = id;
        }

        /// <summary>
        /// Maps the store product id to its effect. knife1 and knife8 send purchase tracking and
        /// grant nIAPKnifeId, but only when an id was set. noads tracks the purchase, then applies
        /// it. noads_addadknives applies without tracking here. vip1 re-initialises the IAP
        /// manager. Unknown ids do nothing.
        /// </summary>
        public void OnPurchaseComplete(Product p)
        {
            switch (p.definition.id)
            {
                case "knife1":
                    {
                        if (nIAPKnifeId != -1)
                        {
                            BuyKnife1(nIAPKnifeId);
                            GameManager.Inst.BuyKnifeFromShop(nIAPKnifeId);
                        }
                    }
                    break;
                case "knife8":
                    {
                        if (nIAPKnifeId != -1)
                        {
                            BuyKnife8(nIAPKnifeId);
                            GameManager.Inst.BuyKnifeFromShop(nIAPKnifeId);
                        }
                    }
                    break;
                case "noads":
                    {
                        BuyNoAds();
                        GameManager.Inst.DoNoAds();
                    }
                    break;
                case "noads_addadknives":
                    {
                        GameManager.Inst.DoNoAdsAndAddAllAdKnives();
                    }
                    break;
                case "vip1":
                    {
                        clsIAPMgr.InitMe();
                    }
                    break;
            }
            // The remembered knife id is cleared after every completed purchase, whether or not
            // the product matched a case.
            nIAPKnifeId = -1;

        }

        /// <summary>
        /// Only logs the product id and failure reason; the remembered knife id stays as it was.
        /// </summary>
        public void OnPurchaseFailed(Product p, PurchaseFailureReason r)
        {
            OnMsgOut("IAP", "PID=" + p.definition.id + "; Failed:" + r.ToString());
        }
        #endregion

        #region ADS_TRACE 业务上层统计

        /// <summary>
        /// 打开Leaderboard界面
        /// </summary>
        public void OpenLeaderboard()
        {
            if (!bIsReady)
            {
                return;
            }
            // The request event pairs with OpenLeaderboardsuccess, shown in Firebase as the req
            // and done stages of the same event.
            clsMyTalkingData.RunEvent("open_leaderboard");
            clsMyAdjust.RunEvent("open_leaderboard");
            clsMyFirebase.RunEvent("leaderboard", "show", "req");
        }

        /// <summary>
        /// 成功打开Leaderboard界面
        /// </summary>
        public void OpenLeaderboardsuccess()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("open_leaderboard_success");
            clsMyAdjust.RunEvent("open_leaderboard_success");
            clsMyFirebase.RunEvent("leaderboard", "show", "done");
        }

        /// <summary>
        /// 经典模式最高通关关数
        /// </summary>
        /// <param name="n"></param>
        public void MaxStage(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            // D5 zero-pads the number to five digits for TalkingData and Adjust, so 42 becomes
            // "00042"; Firebase receives the raw int.
            string ns = n.ToString("D5");
            clsMyTalkingData.RunEvent("max_stage", ns);
            clsMyAdjust.RunEvent("max_stage", ns);
            clsMyFirebase.RunEvent("max_stage", "classic", n);
        }

        /// <summary>
        /// 挑战模式最高通关关数
        /// </summary>
        /// <param name="n"></param>
        public void MaxChallenge(int n)
        {
            if (!bIsReady)
            {
                return;
            }
            string ns = n.ToString("D5");
            clsMyTalkingData.RunEvent("max_challenge", ns);
            clsMyAdjust.RunEvent("max_challenge", ns);
            // Challenge progress goes to Firebase under the same max_stage event as classic, told
            // apart by the "challenge" label.
            clsMyFirebase.RunEvent("max_stage", "challenge", n);
        }

        /// <summary>
        /// 用户购买了特定款式的菜刀触发
        /// </summary>
        /// <param name="knifeid"></param>
        public void BuyKnife1(int knifeid)
        {
            if (!bIsReady)
            {
                return;
            }
            // TalkingData and Adjust use their own purchase methods, while Firebase gets the knife
            // id as the value under the knife1_id label.
            clsMyTalkingData.BuyKnife1(knifeid);
            clsMyAdjust.BuyKnife1(knifeid);
            clsMyFirebase.RunEvent("buy", "knife1_id", knifeid);
        }

        /// <summary>
        /// 用户购买了特定款式的菜刀触发
        /// </summary>
        /// <param name="knifeid"></param>
        public void BuyKnife8(int knifeid)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.BuyKnife8(knifeid);
            clsMyAdjust.BuyKnife8(knifeid);
            clsMyFirebase.RunEvent("buy", "knife8_id", knifeid);
        }

        public void BuyNoAds()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.BuyNoAds();
            clsMyAdjust.BuyNoAds();
            clsMyFirebase.RunEvent("buy", "noads", "done");
        }

        public void UseKnife(int knifeid)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.UseKnife(knifeid);
            clsMyAdjust.UseKnife(knifeid);
            clsMyFirebase.RunEvent("useitem", "knife_id", knifeid);
        }

        public void GetAllFreeKnives()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("get_all_free_knives");
            clsMyAdjust.RunEvent("get_all_free_knives");
            clsMyFirebase.RunEvent("get_all_free_knives");
        }

        /// <summary>
        /// 进入特定关卡时触发
        /// </summary>
        /// <param name="mode">模式</param>
        /// <param name="stage">关卡</param>
        public void StartLevel(string mode, int stage)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.StartLevel(mode, stage);
            clsMyAdjust.StartLevel(mode, stage);
            clsMyFirebase.StartLvl(mode, stage);
        }

        /// <summary>
        /// 结束特定关卡时触发
        /// </summary>
        /// <param name="mode">模式</param>
        /// <param name="stage">关卡</param>
        public void FinishLevel(string mode, int stage, bool isboss)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.FinishLevel(mode, stage);
            clsMyAdjust.FinishLevel(mode, stage);
            // The trailing 1 marks success; FailLevel sends the same Firebase call with 0.
            clsMyFirebase.FinishLevel(mode, stage, 1);

            // After tracking, a boss win updates the BossKilledIn2Days save entry, stored as
            // "time,count,flag". This runs only when the save manager, its data and the misc
            // dictionary all exist. A missing entry is created already closed, as the current time
            // with ",1,1", so saves without it never send the event.
            if (isboss && GameManager.Inst.clsSaveLoadManager != null
                && GameManager.Inst.clsSaveLoadManager.clsSaveData != null
                && GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc != null)
            {
                //保存boss结束时间至存档，格式:"2019-3-26 16:31:27,0,0",以及:最近两天共击败boss,达到15次,两天内
                if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("BossKilledIn2Days"))
                {
                    // Splitting on commas gives time, count and flag. The flag and count go
                    // through int.Parse, so both parts must be integers.
                    string[] kbi2d = GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"].Split(',');

                    // A flag of 1 means the record is closed, and later boss wins leave it
                    // unchanged.
                    int flag = int.Parse(kbi2d[2]);
                    if (flag == 0)
                    {
                        // If the stored time does not parse, dt stays DateTime.MinValue. The
                        // elapsed span is then far beyond 3 days, and this win closes the record.
                        DateTime.TryParse(kbi2d[0], out DateTime dt);
                        TimeSpan ts = DateTime.Now - dt;
                        int count = int.Parse(kbi2d[1]);
                        count++;
                        // Days counts whole days, so anything short of 3 full days since the
                        // stored time is inside the window. For example, "T,14,0" with T two days
                        // ago becomes count 15, sends new_player_kbi2ds to Adjust and is saved
                        // with flag 1. With a stored count of 9, it becomes "T,10,0" and stays
                        // open.
                        if (ts.Days < 3)
                        {
                            if (count >= 15)
                            {
                                clsMyAdjust.RunEvent("new_player_kbi2ds");
                                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = dt.ToString() + "," + count.ToString() + ",1";
                                OnMsgOut("SDKMgr", "BossKilledIn2Days ToServer" + dt.ToString() + "," + count.ToString());
                            }
                            else
                            {
                                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = dt.ToString() + "," + count.ToString() + ",0";
                                OnMsgOut("SDKMgr", "BossKilledIn2Days " + dt.ToString() + "," + count.ToString());
                            }
                        }
                        else
                        {
                            // Past the window, the count is still increased and saved, but the
                            // record closes without sending the event.
                            GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = dt.ToString() + "," + count.ToString() + ",1";
                            OnMsgOut("SDKMgr", "BossKilledIn2Days Over2Days " + dt.ToString() + "," + count.ToString());
                        }
                    }
                }
                else
                {
                    //说明是老玩家
                    GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = System.DateTime.Now.ToString() + ",1,1";
                    OnMsgOut("SDKMgr", "BossKilledIn2Days OldPlayer" + System.DateTime.Now.ToString() + ",1,1");
                }
            }
        }

        /// <summary>
        /// 进入特定关卡时失败触发
        /// </summary>
        /// <param name="mode">模式</param>
        /// <param name="stage">关卡</param>
        public void FailLevel(string mode, int stage)
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.FailLevel(mode, stage);
            clsMyAdjust.FailLevel(mode, stage);
            // A failed level reuses Firebase's FinishLevel with 0 as the result.
            clsMyFirebase.FinishLevel(mode, stage, 0);
        }

        /// <summary>
        /// 进入Challenges界面时触发
        /// </summary>
        public void EnterChallenges()
        {
            if (!bIsReady)
            {
                return;
            }
            // The screen-entry events go only to TalkingData and Firebase; Adjust is not told.
            clsMyTalkingData.RunEvent("enter_challenges");
            clsMyFirebase.RunEvent("enter_challenges");
        }

        /// <summary>
        /// 进入Play界面时触发
        /// </summary>
        public void EnterPlay()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("enter_play");
            clsMyFirebase.RunEvent("enter_play");
        }

        /// <summary>
        /// 进入Shop界面时触发
        /// </summary>
        public void EnterShop()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("enter_shop");
            clsMyFirebase.RunEvent("enter_shop");
        }

        /// <summary>
        /// 每经过2关boss战时，得到2心触发
        /// </summary>
        public void BossDefeated2Heart()
        {
            if (!bIsReady)
            {
                return;
            }
            // The boss heart events also skip Adjust; Firebase gets the heart amount as a string
            // label.
            clsMyTalkingData.RunEvent("bossdefeated_2heart");
            clsMyFirebase.RunEvent("bossdefeated", "heart", "2");
        }

        /// <summary>
        /// 每经过2关boss战时，得到1心食物触发
        /// </summary>
        public void BossDefeated1Heart()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("bossdefeated_1heart");
            clsMyFirebase.RunEvent("bossdefeated", "heart", "1");
        }

        /// <summary>
        /// 每经过整关的boss战时，产生满心食物触发
        /// </summary>
        public void BossDefeatedFullHeart()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("bossdefeated_fullheart");
            clsMyFirebase.RunEvent("bossdefeated", "heart", "full");
        }

        /// <summary>
        /// 游戏中得到满心食物时触发
        /// </summary>
        public void GamingAdsFullHeart()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("gamingads_fullheart");
            clsMyFirebase.RunEvent("gameingads", "heart", "full");
        }

        /// <summary>
        /// 每经过整关的boss战时，点击满心食物触发
        /// </summary>
        public void BossDefeatedHeartAds()
        {
            if (!bIsReady)
            {
                return;
            }
            clsMyTalkingData.RunEvent("bossdefeated_heartads");
            clsMyFirebase.RunEvent("bossdefeated", "heart", "ads");
        }

        /// <summary>
        /// 登陆Google play游戏平台时触发
        /// </summary>
        public void SignIn()
        {
            if (!bIsReady)
            {
                return;
            }
            // Unlike the other tracking methods, each wrapper is null-checked before the sign-in
            // call.
            if (clsMyTalkingData != null)
            {
                clsMyTalkingData.SignIn();
            }
            if (clsMyAdjust != null)
            {
                clsMyAdjust.SignIn();
            }
            if (clsMyFirebase != null)
            {
                clsMyFirebase.SignIn();
            }
        }

        /// <summary>
        /// 登出Google play游戏平台时触发
        /// </summary>
        public void SignOff()
        {
            if (!bIsReady)
            {
                return;
            }
            if (clsMyTalkingData != null)
            {
                clsMyTalkingData.SignOff();
            }
            if (clsMyAdjust != null)
            {
                clsMyAdjust.SignOff();
            }
            if (clsMyFirebase != null)
            {
                clsMyFirebase.SignOff();
            }
        }

        /// <summary>
        /// 双倍结算（小），并统计多倍次数
        /// </summary>
        /// <param name="times">倍数</param>
        public void SmallRedAndBlackWin(int times)
        {
            if (!bIsReady)
            {
                return;
            }

            clsMyTalkingData.SmallRedAndBlackWin(times);
            clsMyAdjust.SmallRedAndBlackWin(times);
            // Firebase receives the multiplier as the event value, while the lose variants always
            // send 1.
            clsMyFirebase.RunEvent("redandblack", "smallwin", times);
        }

        /// <summary>
        /// 失败结算（小）
        /// </summary>
        public void SmallRedAndBlackLose()
        {
            if (!bIsReady)
            {
                return;
            }

            clsMyTalkingData.SmallRedAndBlackLose();
            clsMyAdjust.SmallRedAndBlackLose();
            clsMyFirebase.RunEvent("redandblack", "smalllose", 1);
        }

        /// <summary>
        /// 超级结算（大）
        /// </summary>
        public void BigRedAndBlackWin(int times)
        {
            if (!bIsReady)
            {
                return;
            }

            clsMyTalkingData.BigRedAndBlackWin(times);
            clsMyAdjust.BigRedAndBlackWin(times);
            clsMyFirebase.RunEvent("redandblack", "bigwin", times);
        }

        /// <summary>
        /// 失败结算（大）
        /// </summary>
        public void BigRedAndBlackLose()
        {
            if (!bIsReady)
            {
                return;
            }

            clsMyTalkingData.BigRedAndBlackLose();
            clsMyAdjust.BigRedAndBlackLose();
            clsMyFirebase.RunEvent("redandblack", "biglose", 1);
        }

        /// <summary>
        /// 点击虫洞
        /// </summary>
        public void WarmholeClick()
        {
            if (!bIsReady)
            {
                return;
            }

            clsMyTalkingData.RunEvent("wormhole_click");
            clsMyFirebase.RunEvent("rwormhole_click");
        }
        #endregion

        /// <summary>
        /// Sends the enum member's name as an Adjust event and skips unknow, so a placement that
        /// failed to resolve produces no trace. Adjust is the only tracer reached from here.
        /// </summary>
        public void OnTraceEvent(ADsTraceUnitID atid)
        {
            if (!bIsReady)
            {
                return;
            }
            if (atid != ADsTraceUnitID.unknow)
            {
                string evStr = atid.ToString();
                clsMyAdjust.RunEvent(evStr);
            }
        }
    }
}
