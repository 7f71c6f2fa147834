/*
 * Drives the Unity Ads rewarded video and keeps slot 8 of SDKMgr's load flags in step with it.
 * InitMe clears the flag, starts a check every 20 seconds that marks slot 8 ready or not ready
 * from Advertisement.IsReady, and then initializes the SDK with the game id chosen from MyIdKind.
 * ShowRewardBasedVideo stores the caller's callback, and HandleShowResult calls it when the view
 * ends.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class MyUnityAds : MonoBehaviour
{
    public AdsIdKind MyIdKind = AdsIdKind.Test;
    
    private string VideoID = string.Empty;
    
    private Action<bool> VideoEndCallBack;

    private SDKMgr clsADMgr;

    private void CheckState()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            clsADMgr.SetFlagEnable(8);
        }
        else
        {
            clsADMgr.SetFlagUnable(8);
        }
    }

    public void InitMe(bool OverTime, SDKMgr admgr)
    {
        clsADMgr = admgr;

        clsADMgr.SetFlagUnable(8);

        // The first check runs half a second after init, so the flag can only turn ready at one of
        // these 20-second checks.
        InvokeRepeating("CheckState", 0.5F, 20F);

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
                VideoID = "YOUR_UNITY_ADS_GAME_ID";
                break;
            case AdsIdKind.HippoAndroid:
                VideoID = "YOUR_UNITY_ADS_GAME_ID";
                break;
            case AdsIdKind.HippoIOS:
                VideoID = "YOUR_UNITY_ADS_GAME_ID";
                break;
            default:
                VideoID = "YOUR_UNITY_ADS_GAME_ID";
                break;
        }

        // Initialize the Ads service
        try
        {
            Advertisement.Initialize(VideoID);
        }
        catch (System.Exception ex)
        {
            OnMsgOut(ex.ToString());
        }
    }

    public void ShowRewardBasedVideo(Action<bool> cb)
    {
        if (Advertisement.isSupported)
        {
            // Only one callback is held at a time, so a second request before the first finishes
            // replaces it.
            VideoEndCallBack = cb;

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;

            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            // If the platform does not support Unity Ads, the caller gets false right away and no
            // ad is shown.
            cb(false);
        }
    }

    private void OnMsgOut(string s)
    {
        clsADMgr.OnMsgOut("UnityAds", s);
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a finished view calls the callback with true and marks slot 8 not ready until the
        // next check. Skipped and failed results are only logged.
        if (result == ShowResult.Finished)
        {
            OnMsgOut("Video completed - Offer a reward to the player");
            VideoEndCallBack(true);
            clsADMgr.SetFlagUnable(8);
        }
        else if (result == ShowResult.Skipped)
        {
            OnMsgOut("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            OnMsgOut("Video failed to show");
        }
    }

    public void ClearAds()
    {
        CancelInvoke("CheckState");
        if (clsADMgr != null)
        {
            clsADMgr.SetFlagClear(8);
        }
    }
}
