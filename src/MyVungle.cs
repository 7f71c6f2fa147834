/*
 * Drives the Vungle rewarded video and keeps slot 6 of SDKMgr's load flags in step with the SDK.
 * InitMe picks an app id and a single placement from MyIdKind, starts the SDK and subscribes to
 * its events. The initialize event sets adInited, and a timer then requests a load every 40
 * seconds. The playable event marks slot 6 ready, and ShowRewardBasedVideo plays the ad only while
 * slot 6 is ready. The finished event pays out through the stored callback when the view was
 * complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyVungle : MonoBehaviour
{
    private string AppID = string.Empty;
    public AdsIdKind MyIdKind = AdsIdKind.Test;

    private List<string> placementIdList;
    private bool adInited = false;

    private Action<bool> VideoEndCallBack;

    private SDKMgr clsADMgr;

    void OnApplicationPause(bool pauseStatus)
    {
        // Pause and resume are passed on only after the SDK has reported that it is initialized.
        if (adInited == false)
            return;

        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }

    public void InitMe(bool OverTime,SDKMgr admgr)
    {
        clsADMgr = admgr;

        // The list is cleared on every call, so calling InitMe again leaves exactly one placement
        // at index 0, which the rest of the class uses.
        if (placementIdList == null)
        {
            placementIdList = new List<string>();
        }
        placementIdList.Clear();

        if (OverTime == true)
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
                AppID = "YOUR_VUNGLE_APP_ID_1";
                placementIdList.Add("YOUR_VUNGLE_PLACEMENT_ID_1");
                break;
            case AdsIdKind.HippoAndroid:
                AppID = "YOUR_VUNGLE_APP_ID_2";
                placementIdList.Add("YOUR_VUNGLE_PLACEMENT_ID_2");
                break;
            case AdsIdKind.HippoIOS:
                AppID = "YOUR_VUNGLE_APP_ID_3";
                placementIdList.Add("YOUR_VUNGLE_PLACEMENT_ID_3");
                break;
            default:
                AppID = "YOUR_VUNGLE_APP_ID_3";
                placementIdList.Add("YOUR_VUNGLE_PLACEMENT_ID_3");
                break;
        }

        clsADMgr.SetFlagUnable(6);

        try
        {
            Vungle.init(AppID, placementIdList.ToArray());
        }
        catch (Exception ex)
        {
            OnMsgOut(ex.ToString());
            // If init throws, no event handlers are attached and no load timer starts, so adInited
            // stays false and every show request returns false.
            return;
        }

        initializeEventHandlers();

        // The first tick is after one second. TimelyRequest does nothing until the initialize
        // event has fired.
        InvokeRepeating("TimelyRequest", 1.0F, 40F);
    }

    public void ShowRewardBasedVideo(Action<bool> cb)
    {
        // Before the SDK has initialized, the caller gets false at once and the callback is not
        // stored.
        if (adInited == false)
        {
            cb(false);
            return;
        }

        VideoEndCallBack = cb;

        // The option keys set the texts of the confirmation dialog that appears if the player
        // tries to close the ad early. Slot 6 is cleared right after playAd, so a second tap
        // cannot start the same ad twice.
        if (clsADMgr.GetFlag(6))
        {
            var options = new Dictionary<string, object>
            {
                {"alertTitle", "注意!"},
                {"alertText", "如果视频广告没有播完您将不能获得对应的奖励！是否确定提前关闭广告?"},
                {"closeText","关闭" },
                {"continueText", "继续观看" },
            };
            Vungle.playAd(options, placementIdList[0]);

            clsADMgr.SetFlagUnable(6);
        }
        else
        {
            // When nothing is loaded, the caller gets false at once and a load is requested so
            // that a later request can succeed.
            VideoEndCallBack(false);
            Vungle.loadAd(placementIdList[0]);
        }
    }

    void LoadVideo()
    {
        // Skips the request while an ad is already marked ready. SetFlagTrying changes only the
        // indicator colour, so GetFlag(6) stays false until the playable event reports true.
        if (clsADMgr.GetFlag(6))
            return;

        clsADMgr.SetFlagTrying(6);
        Vungle.loadAd(placementIdList[0]);
    }
    void initializeEventHandlers()
    {
        Vungle.onAdStartedEvent += (placementID) =>
        {
            OnMsgOut("Ad " + placementID + " is starting!  Pause your game "
                + " animation or sound here.");
            if (placementID == placementIdList[0])
            {
                clsADMgr.SetFlagUnable(6);
            }
        };

        Vungle.onAdFinishedEvent += (placementID, args) =>
        {
            OnMsgOut("Ad finished - placementID " + placementID + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);

            // The callback gets true only for a complete view of the known placement. A partial
            // view never calls it.
            if (placementID == placementIdList[0] && args.IsCompletedView)
            {
                clsADMgr.SetFlagUnable(6);
                VideoEndCallBack(true);
            }
        };

        Vungle.adPlayableEvent += (placementID, adPlayable) =>
        {
            OnMsgOut("Ad's playable state has been changed! placementID " + placementID + ". Now: " + adPlayable);
            if (placementID == placementIdList[0])
            {
                if (adPlayable == true)
                {
                    clsADMgr.SetFlagEnable(6);
                }
                else
                {
                    clsADMgr.SetFlagUnable(6);
                }
            }
            else
            {
                // A playable change for any other placement also clears slot 6.
                clsADMgr.SetFlagUnable(6);
            }
        };

        Vungle.onLogEvent += (log) =>
        {
            OnMsgOut("Log: " + log);
        };

        Vungle.onInitializeEvent += () =>
        {
            // The flag is cleared here so that slot 6 turns ready only through a later playable
            // event.
            adInited = true;
            OnMsgOut("SDK initialized");
            clsADMgr.SetFlagUnable(6);
        };
    }

    void TimelyRequest()
    {
        if (adInited == true)
        {
            LoadVideo();
        }
    }

    private void OnMsgOut(string s)
    {
        clsADMgr.OnMsgOut("Vungle", s);
    }

    public void ClearAds()
    {
        CancelInvoke("TimelyRequest");
        if (clsADMgr != null)
        {
            clsADMgr.SetFlagClear(6);
        }
    }
}
