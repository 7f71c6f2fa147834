/*
 * Shows Unity Ads rewarded videos and reports whether the player earned the reward. InitMe picks
 * the game ID and placement by MyIdKind and initializes the SDK, logging any exception instead of
 * throwing. ShowRewardBasedVideo stores the caller's callback. HandleShowResult answers it when
 * the ad closes, then clears it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace KnifeGo
{
	public class MyUnityAds : MonoBehaviour
	{
		public AdsIdKind MyIdKind = AdsIdKind.Test;
		public bool bMsgOut = true;

		private Action<bool> VideoEndCallBack;
		private SDKMgr clsADMgr;
		private bool bOverTime;

		private string AppID = string.Empty;
		private string VideoID = string.Empty;

		public void InitMe(bool OverTime, SDKMgr admgr)
		{
			bOverTime = OverTime;
			clsADMgr = admgr;

			// MyIdKind alone decides the IDs, and OverTime is stored but not read here. Any kind
			// other than Tornevel and Hippo uses the Hippo IDs.
			switch (MyIdKind)
			{
				case AdsIdKind.Tornevel:
					AppID = "UNITY_ADS_GAME_ID_1";
					VideoID = "rewardedVideo";
					break;
				case AdsIdKind.Hippo:
					AppID = "UNITY_ADS_GAME_ID_2";
					VideoID = "Jilishipin_1";
					break;
				default:
					AppID = "UNITY_ADS_GAME_ID_2";
					VideoID = "Jilishipin_1";
					break;
			}

			try
			{
				OnMsgOut("Advertisement.Initialize " + AppID);
				Advertisement.Initialize(AppID);
			}
			catch (Exception ex)
			{
				OnMsgOut(ex.ToString());
			}
			
		}

		public bool IsRVLoaded()
		{
			return Advertisement.IsReady(VideoID);
		}

		public void ShowRewardBasedVideo(Action<bool> cb)
		{
			// When the placement is not ready, cb gets false synchronously and no ad is shown.
			if (Advertisement.IsReady(VideoID))
			{
				VideoEndCallBack = cb;
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show(VideoID, options);
			}
			else
			{
				cb(false);
			}
		}

		private void OnMsgOut(string s)
		{
			if (bMsgOut)
			{
				clsADMgr.OnMsgOut("UnityAds", s);
			}

		}

		// ↓interface iad-------------------------------------------------
		//ShowResult{Failed, Skipped, Finished}
		// called when the ad is closed.
		// e.g. the user watched the full video, or clicked on a banner ad
		void HandleShowResult(ShowResult result)
		{
			// Only Finished yields true; Skipped and Failed yield false. The callback is cleared
			// afterwards, so each show answers once.
			if (result == ShowResult.Finished)
			{
				OnMsgOut("Video completed - Offer a reward to the player");
				if (VideoEndCallBack != null)
				{
					VideoEndCallBack(true);
				}
			}
			else if (result == ShowResult.Skipped)
			{
				OnMsgOut("Video was skipped - Do NOT reward the player");
				if (VideoEndCallBack != null)
				{
					VideoEndCallBack(false);
				}
			}
			else if (result == ShowResult.Failed)
			{
				OnMsgOut("Video failed to show");
				if (VideoEndCallBack != null)
				{
					VideoEndCallBack(false);
				}
			}

			VideoEndCallBack = null;
		}

		public void ClearAds()
		{
		}
	}
}
