/*
 * Acts as the game-wide hub for third-party SDKs: it starts analytics, reports playing time, sends
 * each event to Umeng and Adjust, picks an ad network for each ad request, and handles in-app
 * purchase results. Each ad wrapper reports readiness through the numbered SetFlag* methods; these
 * update lstLoadState and the matching RawImage in imgLoadFlag, and the Show* methods read those
 * slots to choose a network. PreInit must run before InitMe, because only PreInit fetches the
 * Umeng wrapper. Both set the static Inst. Purchases and boss-kill milestones update
 * GameManager.Inst directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public enum AdsIdKind { Test, MyAndroid, MyIOS, HippoAndroid,HippoIOS}

public class SDKMgr : MonoBehaviour
{
    public static SDKMgr Inst;

    public GameObject objUIAds;
    public UIReward clsUIReward;

    public GVersion clsGVersion;

    //3rd SDK
    MyAdmob clsMyAdmob;
    MyGooglePlayGames clsMyGooglePlayGames;
    MyVungle clsMyVungle;
    MyUnityAds clsMyUnityAds;
    MyAudience clsMyAudience;
    MyUmeng clsMyUmeng;
    MyAdjust clsMyAdjust;
    FBManager clsFBManager;

    /// <summary>
    /// Slots shared with the ad wrappers: 1, 2 and 3 are Admob interstitials for lose, win and
    /// in-game, 4 and 5 are Audience interstitial and reward, 6 is Vungle, 7 is Admob reward and 8
    /// is Unity Ads. lstLoadState holds one bool per image, in the same order.
    /// </summary>
    public List<RawImage> imgLoadFlag;
    public Color clrUnable = Color.black;
    public Color clrEnable = Color.white;
    public Color clrTrying = Color.white;
    public Color clrClear = Color.white;
    List<bool> lstLoadState;

    public Text MsgOutTxt;

    private bool isOverTime;

    /// <summary>
    /// These three fields and the fixed time of day in CheckOverTime form the cutoff that decides
    /// which id set the SDK wrappers use.
    /// </summary>
    public int nYear = 2018;
    public int nMonth = 12;
    public int nDate = 11;

    public bool bShowDebugUI;

    /// <summary>
    /// Umeng is started only on Android, but the timer and the "game_start" event run on every
    /// platform. The component lookup assumes MyUmeng sits on the same GameObject.
    /// </summary>
    public void PreInit()
    {
        if (Inst == null)
        {
            Inst = this;
        }

        if (clsMyUmeng == null)
        {
            clsMyUmeng = this.GetComponent<MyUmeng>();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            clsMyUmeng.InitMe(CheckOverTime(), this);
        }

        // Counts whole seconds of play from PreInit through CheckGameTime, which runs once per
        // second.
        nGameTime = 0;
        InvokeRepeating("CheckGameTime", 0.0F, 1F);

        clsMyUmeng.RunEvent("game_start");
    }

    int nGameTime = 0;
    private void CheckGameTime()
    {
        nGameTime++;

        // Each milestone is reported on the tick that reaches it: at tick 3, tick 10, tick 30 and
        // tick 300.
        if (nGameTime == 3)
        {
            Report3Sec();
            return;
        }
        if (nGameTime == 10)
        {
            Report10Sec();
            return;
        }
        if (nGameTime == 30)
        {
            Report30Sec();
            return;
        }
        if (nGameTime == 300)
        {
            Report300Sec();
            return;
        }
        // At 600 ticks the last report is sent and the timer stops, so the counter never grows
        // past 600.
        if (nGameTime >= 600)
        {
            Report600Sec();
            CancelInvoke("CheckGameTime");
            return;
        }
    }

    private void Report3Sec()
    {
        OnMsgOut("SDKMgr", "over_3_sec");
        clsMyUmeng.RunEvent("over_3_sec");
    }

    private void Report10Sec()
    {
        OnMsgOut("SDKMgr", "over_10_sec");
        clsMyUmeng.RunEvent("over_10_sec");
    }

    private void Report30Sec()
    {
        OnMsgOut("SDKMgr", "over_30_sec");
        clsMyUmeng.RunEvent("over_30_sec");
    }

    private void Report300Sec()
    {
        OnMsgOut("SDKMgr", "over_5_min");
        clsMyUmeng.RunEvent("over_5_min");
    }

    private void Report600Sec()
    {
        OnMsgOut("SDKMgr", "over_10_min");
        clsMyUmeng.RunEvent("over_10_min");
    }

    public void InitMe()
    {
        if (Inst == null)
        {
            Inst = this;
        }

        objUIAds.SetActive(bShowDebugUI);

        if (clsMyGooglePlayGames == null)
        {
            clsMyGooglePlayGames = this.GetComponent<MyGooglePlayGames>();
        }
        if (clsMyAdmob == null)
        {
            clsMyAdmob = this.GetComponent<MyAdmob>();
        }
        if (clsMyVungle == null)
        {
            clsMyVungle = this.GetComponent<MyVungle>();
        }
        if (clsMyUnityAds == null)
        {
            clsMyUnityAds = this.GetComponent<MyUnityAds>();
        }
        if (clsMyAudience == null)
        {
            clsMyAudience = this.GetComponent<MyAudience>();
        }
        if (clsMyAdjust == null)
        {
            clsMyAdjust = this.GetComponent<MyAdjust>();
        }

        if (clsFBManager == null)
        {
            clsFBManager = this.GetComponent<FBManager>();
        }

        isOverTime = CheckOverTime();

        if (lstLoadState == null)
        {
            lstLoadState = new List<bool>();
        }
        // Every slot starts as not ready and gets its bool here, so lstLoadState indices line up
        // with imgLoadFlag. The SetFlag* calls made during the SDK inits below depend on this.
        foreach (RawImage im in imgLoadFlag)
        {
            im.color = clrUnable;
            lstLoadState.Add(false);
        }

        if (clsMyUmeng != null)
        {
            clsGVersion.UpdateVerStr(clsMyUmeng.GetChannelStr());
        }

        // The SDK inits run in order inside one try block, so an exception in one skips every init
        // after it and only sends "3rd_sdk_init_err".
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                clsMyGooglePlayGames.InitMe();
                clsMyAdmob.InitMe(isOverTime, this);
                clsMyVungle.InitMe(isOverTime, this);
                clsMyUnityAds.InitMe(isOverTime, this);
                clsMyAudience.InitMe(isOverTime, this);
                clsMyAdjust.InitMe(isOverTime, this);
                clsFBManager.InitMe(isOverTime, this);
            }
        }
        catch
        {
            if (clsMyUmeng != null)
            {
                clsMyUmeng.RunEvent("3rd_sdk_init_err");
            }
        }
    }

    /// <summary>
    /// Time of the last ad request of any kind. The in-game interstitial uses it to keep a gap
    /// after lose, win and reward ads.
    /// </summary>
    DateTime dtGameInAdsShow = DateTime.Now;
    public void ShowInterstitial_GameLose()
    {
        if (lstLoadState == null || lstLoadState.Count < 1)
        {
            return;
        }

        // The timestamp is reset even when neither network has an ad ready. Admob's lose
        // interstitial is tried first, then Audience.
        dtGameInAdsShow = DateTime.Now;
        if (lstLoadState[1])
        {
            clsMyAdmob.ShowInterstitial_GameLose();
        }
        else
        {
            if (lstLoadState[4])
            {
                clsMyAudience.ShowInterstitial();
            }
        }
    }

    public void ShowInterstitial_GameWin()
    {
        dtGameInAdsShow = DateTime.Now;
        if (lstLoadState[2])
        {
            clsMyAdmob.ShowInterstitial_GameWin();
        }
        else
        {
            if (lstLoadState[4])
            {
                clsMyAudience.ShowInterstitial();
            }
        }
    }

    public void ShowInterstitial_InGame()
    {
        // In-game interstitials are limited to one per 65 seconds after the last ad request, so an
        // in-game request 30 seconds after a win ad does nothing.
        if ((DateTime.Now - dtGameInAdsShow).TotalSeconds > 65)
        {
            dtGameInAdsShow = DateTime.Now;
            if (lstLoadState[3])
            {
                clsMyAdmob.ShowInterstitial_InGame();
            }
            else
            {
                if (lstLoadState[4])
                {
                    clsMyAudience.ShowInterstitial();
                }
            }
        }
    }

    /// <summary>
    /// Networks are tried in a fixed order: Audience (5), Admob (7), Vungle (6), then Unity Ads
    /// (8). The first ready slot gets the callback, and if none is ready the caller gets false at
    /// once.
    /// </summary>
    public void ShowRewardVideo(Action<bool> cb)
    {
        dtGameInAdsShow = DateTime.Now;
        if (lstLoadState[5])
        {
            clsMyAudience.ShowRewardBasedVideo(cb);
        }
        else
        {
            if (lstLoadState[7])
            {
                clsMyAdmob.ShowRewardBasedVideo(cb);
            }
            else
            {
                if (lstLoadState[6])
                {
                    clsMyVungle.ShowRewardBasedVideo(cb);
                }
                else
                {
                    if (lstLoadState[8])
                    {
                        clsMyUnityAds.ShowRewardBasedVideo(cb);
                    }
                    else
                    {
                        cb(false);
                    }
                }
            }
        }
    }

    public void ShowVideoForTomato(int n)
    {
        clsMyUmeng.RunEvent("req_reward_4_tomato");
        clsMyAdjust.RunEvent("req_reward_4_tomato");
        // The tomato reward and the "done" events happen only when the chosen network reports a
        // completed view.
        ShowRewardVideo((bool ret) =>
        {
            if (ret == true)
            {
                GameManager.Inst.ShowGotTomatoUI(n);
                clsMyUmeng.RunEvent("done_reward_4_tomato");
                clsMyAdjust.RunEvent("done_reward_4_tomato");
            }
        });
    }

    public void ShowVideoForKnife(int knifeid, int leftad)
    {
        clsMyUmeng.RunEvent("req_reward_4_knife");
        clsMyAdjust.RunEvent("req_reward_4_knife");
        ShowRewardVideo((bool ret) =>
        {
            if (ret == true)
            {
                GameManager.Inst.GetADKnifeFromShop(knifeid, leftad);
                clsMyUmeng.RunEvent("done_reward_4_knife");
                clsMyAdjust.RunEvent("done_reward_4_knife");
            }
        });
    }

    public void ShowVideoForLife(Action<bool> cb)
    {
        clsMyUmeng.RunEvent("req_reward_4_life");
        clsMyAdjust.RunEvent("req_reward_4_life");
        // Unlike the tomato and knife rewards, the result is passed on unchanged, and the "done"
        // events are sent whether it is true or false.
        ShowRewardVideo((bool ret) =>
        {
            cb(ret);
            clsMyUmeng.RunEvent("done_reward_4_life");
            clsMyAdjust.RunEvent("done_reward_4_life");
        });
    }

    public void SetFlagUnable(int idx)
    {
        imgLoadFlag[idx].color = clrUnable;
        lstLoadState[idx] = false;
    }

    public void SetFlagEnable(int idx)
    {
        imgLoadFlag[idx].color = clrEnable;
        lstLoadState[idx] = true;
    }

    /// <summary>
    /// Only the colour changes; the stored state stays as it was, so GetFlag does not treat a slot
    /// that is loading as ready.
    /// </summary>
    public void SetFlagTrying(int idx)
    {
        imgLoadFlag[idx].color = clrTrying;
    }

    public void SetFlagClear(int idx)
    {
        imgLoadFlag[idx].color = clrClear;
        lstLoadState[idx] = false;
    }

    public bool GetFlag(int idx)
    {
        return lstLoadState[idx];
    }

    private bool CheckOverTime()
    {
        bool retv = false;

        DateTime t1 = DateTime.Now;
        // The cutoff string is parsed with Convert.ToDateTime at 01:30:30 on the configured day,
        // and the result is true only when the current local time is later.
        DateTime t2 = Convert.ToDateTime(nYear.ToString() + "-" + nMonth.ToString() + "-" + nDate.ToString() + " 01:30:30");

        if (t1 > t2)
        {
            retv = true;
        }

        return retv;
    }

    public void OnMsgOut(string from, string s)
    {
        string o = from + " " + System.DateTime.Now.ToString() + ": " + s;
        // Every message is appended, so the debug text keeps growing until OnCleanMsg runs while
        // the text object is active.
        MsgOutTxt.text += "\n" + o;
        Debug.Log(o);
    }

    public void OnCleanMsg()
    {
        if (MsgOutTxt.gameObject.activeSelf == true)
        {
            MsgOutTxt.text = string.Empty;
        }
    }

    public void ClearAdsAll()
    {
        clsMyAdmob.ClearAds();
        clsMyVungle.ClearAds();
        clsMyUnityAds.ClearAds();
        clsMyAudience.ClearAds();
    }

    public void ReOpenAdsAll()
    {
        // Sets every slot back to not ready. It does not restart the loaders stopped by
        // ClearAdsAll.
        for (int i = 0; i < imgLoadFlag.Count; i++)
        {
            SetFlagUnable(i);
        }
    }

    //////////IAP Event//////////
    private int nIAPKnifeId = -1;
    public void SetIAPKnifeID(int id)
    {
        nIAPKnifeId = id;
    }

    /// <summary>
    /// The knife products need SetIAPKnifeID to have been called before the purchase; without it
    /// they are skipped. "noads" and "noads_addadknives" do not use the id.
    /// </summary>
    public void OnPurchaseComplete(Product p)
    {
        if (p.definition.id == "knife1")
        {
            if (nIAPKnifeId != -1)
            {
                BuyKnife1(nIAPKnifeId);
                GameManager.Inst.BuyKnifeFromShop(nIAPKnifeId);
            }
        }
        else if (p.definition.id == "knife8")
        {
            if (nIAPKnifeId != -1)
            {
                BuyKnife8(nIAPKnifeId);
                GameManager.Inst.BuyKnifeFromShop(nIAPKnifeId);
            }
        }
        else if (p.definition.id == "noads")
        {
            BuyNoAds();
            GameManager.Inst.DoNoAds();
        }
        else if (p.definition.id == "noads_addadknives")
        {
            GameManager.Inst.DoNoAdsAndAddAllAdKnives();
        }
        // The stored id is reset after every completed purchase, so a stale id cannot be applied
        // to a later purchase.
        nIAPKnifeId = -1;
    }

    public void OnPurchaseFailed(Product p, PurchaseFailureReason r)
    {
        OnMsgOut("IAP", "PID=" + p.definition.id + "; Failed:" + r.ToString());
    }

    ////////// Umeng event //////////
    public void OpenLeaderboard()
    {
        clsMyUmeng.RunEvent("open_leaderboard");
        clsMyAdjust.RunEvent("open_leaderboard");
    }

    public void OpenLeaderboardsuccess()
    {
        clsMyUmeng.RunEvent("open_leaderboard_success");
        clsMyAdjust.RunEvent("open_leaderboard_success");
    }

    public void MaxStage(int n)
    {
        string sInfo = n.ToString("D5");
        clsMyUmeng.RunEvent("max_stage", sInfo);
        clsMyAdjust.RunEvent("max_stage", sInfo);
    }

    public void MaxChallenge(int n)
    {
        string sInfo = n.ToString("D5");
        clsMyUmeng.RunEvent("max_challenge", sInfo);
        clsMyAdjust.RunEvent("max_challenge", sInfo);
    }

    public void BuyKnife1(int knifeid)
    {
        clsMyUmeng.BuyKnife1(knifeid);
        clsMyAdjust.BuyKnife1(knifeid);
    }

    public void BuyKnife8(int knifeid)
    {
        clsMyUmeng.BuyKnife8(knifeid);
        clsMyAdjust.BuyKnife8(knifeid);
    }

    public void BuyNoAds()
    {
        clsMyUmeng.BuyNoAds();
        clsMyAdjust.BuyNoAds();
    }

    public void UseKnife(int knifeid)
    {
        clsMyUmeng.UseKnife(knifeid);
        clsMyAdjust.UseKnife(knifeid);
    }

    public void GetAllFreeKnives()
    {
        clsMyUmeng.RunEvent("get_all_free_knives");
        clsMyAdjust.RunEvent("get_all_free_knives");
    }

    public void StartLevel(string mode, int stage)
    {
        clsMyUmeng.StartLevel(mode, stage);
        clsMyAdjust.StartLevel(mode, stage);
    }

    public void FinishLevel(string mode, int stage,bool isboss)
    {
        clsMyUmeng.FinishLevel(mode, stage);
        clsMyAdjust.FinishLevel(mode, stage);

        // The "BossKilledIn2Days" entry in dicMisc holds "first time,count,sent flag". A boss kill
        // adds one to the count only while the flag is 0.
        if (isboss)
        {
            if (GameManager.Inst.clsSaveLoadManager != null)
            {
                if (GameManager.Inst.clsSaveLoadManager.clsSaveData != null)
                {
                    if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc != null)
                    {
                        if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("BossKilledIn2Days"))
                        {
                            // Throws if the entry has fewer than three comma-separated parts or if
                            // any part fails to parse.
                            string[] sAr = GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"].Split(',');
                            int isSend = int.Parse(sAr[2]);
                            if (isSend == 0)
                            {
                                DateTime oldDt = DateTime.Parse(sAr[0]);
                                TimeSpan relaDt = DateTime.Now - oldDt;

                                int v = int.Parse(sAr[1]);
                                v = v + 1;

                                // The window is under three whole days since the stored first
                                // time, as measured by TimeSpan.Days.
                                if (relaDt.Days < 3)
                                {
                                    // Example: entry "t,14,0", then one more boss kill inside the
                                    // window makes v 15, sends "new_player_kbi2ds" once, and
                                    // stores "t,15,1". From then on the flag blocks further
                                    // counting.
                                    if (v >= 15)
                                    {
                                        clsMyAdjust.RunEvent("new_player_kbi2ds");
                                        GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = oldDt.ToString() + "," + v.ToString()+",1";
                                        OnMsgOut("SDKMgr", "BossKilledIn2Days ToServer" + oldDt.ToString() + "," + v.ToString());
                                    }
                                    else
                                    {
                                        GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = oldDt.ToString() + "," + v.ToString()+",0";
                                        OnMsgOut("SDKMgr", "BossKilledIn2Days " + oldDt.ToString() + "," + v.ToString());
                                    }
                                }
                                else
                                {
                                    // Outside the window the count is saved with flag 1 and no
                                    // event is sent, so tracking stops for good.
                                    GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = oldDt.ToString() + "," + v.ToString()+",1";
                                    OnMsgOut("SDKMgr", "BossKilledIn2Days Over2Days " + oldDt.ToString() + "," + v.ToString());
                                }                                                   
                            }
                        }
                        else
                        {
                            // If the entry does not exist, it is created with flag already 1, so a
                            // player without the entry is never counted.
                            GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossKilledIn2Days"] = DateTime.Now.ToString() + ",1,1";
                            OnMsgOut("SDKMgr", "BossKilledIn2Days OldPlayer" + DateTime.Now.ToString() + ",1,1");
                        }
                    }
                }
            }
        }
    }

    public void FailLevel(string mode, int stage)
    {
        clsMyUmeng.FailLevel(mode, stage);
        clsMyAdjust.FailLevel(mode, stage);
    }

    public void EnterChallenges()
    {
        clsMyUmeng.RunEvent("enter_challenges");
    }

    public void EnterPlay()
    {
        clsMyUmeng.RunEvent("enter_play");
    }

    public void EnterShop()
    {
        clsMyUmeng.RunEvent("enter_shop");
    }

    public void BossDefeated2Heart()
    {
        clsMyUmeng.RunEvent("bossdefeated_2heart");
    }

    public void BossDefeated1Heart()
    {
        clsMyUmeng.RunEvent("bossdefeated_1heart");
    }

    public void BossDefeatedFullHeart()
    {
        clsMyUmeng.RunEvent("bossdefeated_fullheart");
    }

    public void BossDefeatedHeartAds()
    {
        clsMyUmeng.RunEvent("bossdefeated_heartads");
    }

    public void SignIn()
    {
        if (clsMyUmeng != null)
        {
            clsMyUmeng.SignIn();
        }
        if (clsMyAdjust != null)
        {
            clsMyAdjust.SignIn();
        }
    }

    public void SignOff()
    {
        if (clsMyUmeng != null)
        {
            clsMyUmeng.SignOff();
        }
        if (clsMyAdjust != null)
        {
            clsMyAdjust.SignOff();
        }
    }

    public void SmallRedAndBlackWin(int times)
    {
        clsMyUmeng.SmallRedAndBlackWin(times);
        clsMyAdjust.SmallRedAndBlackWin(times);
    }
    public void SmallRedAndBlackLose()
    {
        clsMyUmeng.SmallRedAndBlackLose();
        clsMyAdjust.SmallRedAndBlackLose();
    }
    public void BigRedAndBlackWin(int times)
    {
        clsMyUmeng.BigRedAndBlackWin(times);
        clsMyAdjust.BigRedAndBlackWin(times);
    }
    public void BigRedAndBlackLose()
    {
        clsMyUmeng.BigRedAndBlackLose();
        clsMyAdjust.BigRedAndBlackLose();
    }
}
