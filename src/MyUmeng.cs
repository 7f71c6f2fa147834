/*
 * Wraps the Umeng analytics calls so the rest of the game can report events, payments, level
 * progress and sign-in without touching the SDK directly. InitMe must run first: it picks the app
 * key from MyIdKind, starts analytics with the channel chosen by nChannelIdx, and logs through the
 * SDKMgr it is handed. The other methods turn game values into event names, mostly by zero-padding
 * numbers to five digits. GetChannelStr reads the same channel entry, so nChannelIdx must be a
 * valid index into lstChannelID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Umeng;

public class MyUmeng : MonoBehaviour
{
    public AdsIdKind MyIdKind = AdsIdKind.Test;

    public List<string> lstChannelID;
    public int nChannelIdx;

    private string sUmengAppKey = string.Empty;

    private SDKMgr clsADMgr;

    public void InitMe(bool overtime, SDKMgr admgr)
    {
        clsADMgr = admgr;

        // Once the cutoff time has passed, the two Hippo kinds are switched to the matching My
        // kinds before the key is chosen. The change is written back to the public field, so it
        // lasts for the rest of the session.
        if (overtime == true)
        {
            if (MyIdKind == AdsIdKind.HippoAndroid)
            {
                MyIdKind = AdsIdKind.MyAndroid;
            }
            if (MyIdKind == AdsIdKind.HippoIOS)
            {
                MyIdKind = AdsIdKind.MyIOS;
            }
        }

        switch (MyIdKind)
        {
            case AdsIdKind.MyAndroid:
                sUmengAppKey = "YOUR_UMENG_APP_KEY";
                break;
            case AdsIdKind.HippoAndroid:
                sUmengAppKey = "YOUR_UMENG_APP_KEY_2";
                break;
            case AdsIdKind.HippoIOS:
                sUmengAppKey = "YOUR_UMENG_APP_KEY";
                break;
            default:
                sUmengAppKey = "YOUR_UMENG_APP_KEY";
                break;
        }

        // Throws if nChannelIdx is outside lstChannelID, and SDKMgr.PreInit does not catch that.
        Analytics.StartWithAppKeyAndChannelId(sUmengAppKey, lstChannelID[nChannelIdx]);

        clsADMgr.OnMsgOut("Umeng", "Appkey=" + sUmengAppKey);
    }

    public void RunEvent(string eventid)
    {
        Analytics.Event(eventid);
    }

    public void RunEvent(string eventid, string label)
    {
        // The label is appended to the event id rather than sent as a separate value, so
        // RunEvent("max_stage", "00012") records the event "max_stage_00012".
        Analytics.Event(eventid + "_" + label);
    }

    public void BuyKnife1(int knifeid)
    {
        // The knife id is padded to five digits, so knife 42 is reported as item "buy_00042", with
        // price 1.0 and one unit.
        GA.Pay(1.0d, GA.PaySource.GooglePlay, "buy_" + knifeid.ToString("D5"), 1, 1.0d);
    }

    public void BuyKnife8(int knifeid)
    {
        GA.Pay(8.0d, GA.PaySource.GooglePlay, "buy_" + knifeid.ToString("D5"), 1, 8.0d);
    }

    public void BuyNoAds()
    {
        GA.Pay(2.0d, GA.PaySource.GooglePlay, "noads", 1, 2.0d);
    }

    public void UseKnife(int knifeid)
    {
        Analytics.Event("use_knife_" + knifeid.ToString());
    }

    public void StartLevel(string mode,int lvl)
    {
        // The mode and the padded level are joined without a separator, so mode "A" and level 7
        // give the level name "A00007".
        GA.StartLevel(mode + lvl.ToString("D5"));
    }

    public void FinishLevel(string mode, int lvl)
    {
        GA.FinishLevel(mode + lvl.ToString("D5"));
    }

    public void FailLevel(string mode, int lvl)
    {
        GA.FailLevel(mode + lvl.ToString("D5"));
    }

    public void SignIn()
    {
        GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier, "googleplay");
    }

    public void SignOff()
    {
        GA.ProfileSignOff();
    }

    public void SmallRedAndBlackWin(int times)
    {
        Analytics.Event("swin_"+ times.ToString("D5"));
    }
    public void SmallRedAndBlackLose()
    {
        Analytics.Event("slose");
    }
    public void BigRedAndBlackWin(int times)
    {
        Analytics.Event("bwin_" + times.ToString("D5"));
    }
    public void BigRedAndBlackLose()
    {
        Analytics.Event("blose");
    }

    public string GetChannelStr()
    {
        return lstChannelID[nChannelIdx];
    }
}
