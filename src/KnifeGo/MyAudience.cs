/*
 * Keeps a pool of Audience Network interstitial and rewarded video ads, one slot per placement ID,
 * with a loaded flag for each slot in a parallel list at the same index. InitMe picks the ID set,
 * fills the ad lists with empty slots and starts a timer. Every 35 seconds the timer requests, one
 * second apart, every slot whose flag is false. A load callback sets the slot's flag, and showing
 * clears it so the next pass reloads that slot. ShowRewardVideo stores the caller's callback.
 * Whichever of the close, activity-destroyed or resume handlers runs first answers it with true or
 * false and clears it, so later handlers find nothing to call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;
using System.Collections;
using System.Collections.Generic;


namespace KnifeGo
{
	public class MyAudience : MonoBehaviour
	{
		/// <summary>
		/// Chooses the placement ID set in InitMe. InitMe forces it to Tornevel when OverTime is
		/// true, so the inspector value only counts otherwise.
		/// </summary>
		public AdsIdKind MyIdKind = AdsIdKind.Test;
		/// <summary>
		/// When false, OnMsgOut drops every log line.
		/// </summary>
		public bool bMsgOut = true;

		/// <summary>
		/// Reward result target for the video being shown. Only ShowRewardVideo sets it;
		/// CallbackTrue, CallbackFalse and the failure branches of ShowRewardVideo null it.
		/// </summary>
		private Action<bool> VideoEndCallBack;
		private SDKMgr clsADMgr;
		private bool bOverTime;

		/// <summary>
		/// Index i in lstInterID, lstInterAd and lstInterLoaded refers to the same interstitial
		/// placement. The loaded flag decides whether that slot is requested or shown.
		/// </summary>
		private List<string> lstInterID = new List<string>();
		private List<InterstitialAd> lstInterAd = new List<InterstitialAd>();
		private List<bool> lstInterLoaded = new List<bool>();

		private string NativeID = string.Empty;

		/// <summary>
		/// Index i in lstRVID, lstRVAd and lstRVLoaded refers to the same rewarded placement, kept
		/// in step the same way as the interstitial lists.
		/// </summary>
		private List<string> lstRVID = new List<string>();
		private List<RewardedVideoAd> lstRVAd = new List<RewardedVideoAd>();
		private List<bool> lstRVLoaded = new List<bool>();

		/// <summary>
		/// Set by the latest ShowInterstitial. Every interstitial's click handler reports eClickID,
		/// so a click is traced under whichever show call came last.
		/// </summary>
		private ADsTraceUnitID eShowID = ADsTraceUnitID.unknow;
		private ADsTraceUnitID eClickID = ADsTraceUnitID.unknow;

		public void InitMe(bool OverTime, SDKMgr admgr)
		{
			bOverTime = OverTime;
			clsADMgr = admgr;
			// OverTime true overrides the inspector kind so the Tornevel ID set is used.
			if (bOverTime)
			{
				MyIdKind = AdsIdKind.Tornevel;
			}
			switch (MyIdKind)
			{
				case AdsIdKind.Tornevel:
				case AdsIdKind.Hippo:
					{
						OnMsgOut("InitMe Real Ads ID");
						// 廣告平台列表插入+寫入
						// 補插屏廣告
						lstInterID.Add("INTERSTITIAL_PLACEMENT_ID_1");
						lstInterID.Add("INTERSTITIAL_PLACEMENT_ID_2");
						lstInterID.Add("INTERSTITIAL_PLACEMENT_ID_3");
						// 原生廣告
						NativeID = "NATIVE_PLACEMENT_ID";
						// 獎勵視頻廣告
						lstRVID.Add("REWARDED_PLACEMENT_ID_1");
						lstRVID.Add("REWARDED_PLACEMENT_ID_2");
						lstRVID.Add("REWARDED_PLACEMENT_ID_3");
						lstRVID.Add("REWARDED_PLACEMENT_ID_4");
						break;
					}
				// Any kind other than Tornevel and Hippo falls through to this ID set.
				default:
					{
						// 補插屏廣告
						lstInterID.Add("VID_HD_9_16_39S_APP_INSTALL#INTERSTITIAL_PLACEMENT_ID_4");
						lstInterID.Add("VID_HD_9_16_39S_APP_INSTALL#INTERSTITIAL_PLACEMENT_ID_2");
						lstInterID.Add("VID_HD_9_16_39S_APP_INSTALL#INTERSTITIAL_PLACEMENT_ID_3");
						// 原生廣告
						NativeID = "NATIVE_PLACEMENT_ID";
						// 獎勵視頻廣告
						lstRVID.Add("VID_HD_16_9_15S_LINK#REWARDED_PLACEMENT_ID_1");
						lstRVID.Add("VID_HD_16_9_15S_LINK#REWARDED_PLACEMENT_ID_2");
						lstRVID.Add("VID_HD_16_9_15S_LINK#REWARDED_PLACEMENT_ID_5");
						break;
					}
			}

			// 補插屏廣告
			UnableAllInterFlag();
			// Fills the ad list with null placeholders so LoadInterstitial and OnDestroy can
			// assign and read by index. The flags are reset just before, so every placement starts
			// unloaded and is requested on the first timer pass.
			lstInterAd.Clear();
			for (int i = 0; i < lstRVID.Count; i++)
			{
				lstInterAd.Add(null);
			}

			// 獎勵視頻廣告
			UnableAllRVFlag();
			// One null rewarded slot per entry in lstRVID, so LoadRewardedVideo can assign by
			// index.
			lstRVAd.Clear();
			for (int i = 0; i < lstRVID.Count; i++)
			{
				lstRVAd.Add(null);
			}

			// 定時請求
			InvokeRepeating("TimelyRequest", 0.2f, 35f);
		}

		/// <summary>
		/// InvokeRepeating finds this method by its string name, so renaming it stops the timer
		/// without a compile error. It only starts the coroutine that spaces out the requests.
		/// </summary>
		private void TimelyRequest()
		{
			StartCoroutine(TimelyRequestEx());
		}

		/// <summary>
		/// Requests run one second apart. With three interstitial and four rewarded IDs, a pass
		/// takes about seven seconds, well inside the 35-second repeat. Interstitials are skipped
		/// while clsADMgr reports no-ads; rewarded videos are requested either way.
		/// </summary>
		private IEnumerator TimelyRequestEx()
		{
			// 移除廣告不需要請求廣告
			if (!clsADMgr.IsNoAds())
			{
				//load插屏
				for (int i = 0; i < lstInterID.Count; i++)
				{
					LoadInterstitial(i);
					yield return new WaitForSeconds(1f);
				}
			}

			//load rv
			for (int i = 0; i < lstRVID.Count; i++)
			{
				LoadRewardedVideo(i);
				yield return new WaitForSeconds(1f);
			}


		}

		#region 補插屏廣告

		//初始狀態
		private void UnableAllInterFlag()
		{
			lstInterLoaded.Clear();
			for (int i = 0; i < lstInterID.Count; i++)
			{
				lstInterLoaded.Add(false);
			}
		}

		//刷新狀態
		private void UpdateInterFlag(int i, bool b)
		{
			// No bounds check, so i must be a valid slot index.
			lstInterLoaded[i] = b;
		}

		//得到已准備好的補插屏廣告（可播放的）
		public int GetLoadedInterIdx()
		{
			// Returns the lowest loaded slot, or -1 when none is loaded. For example, flags false,
			// true, true give 1.
			int rID = -1;
			for (int i = 0; i < lstInterLoaded.Count; i++)
			{
				if (lstInterLoaded[i] == true)
				{
					rID = i;
					break;
				}
			}

			return rID;
		}

		//讀取廣告
		private void LoadInterstitial(int idx)
		{
			// A loaded ad is kept as it is. Only an unloaded or failed slot gets a fresh
			// InterstitialAd, which replaces the object stored in that slot.
			if (lstInterLoaded[idx] == true)
			{
				return;
			}

			// The handlers below capture tAds and idx, so each one updates its own slot and
			// disposes the exact ad it was created for.
			InterstitialAd tAds = new InterstitialAd(lstInterID[idx]);
			lstInterAd[idx] = tAds;
			lstInterAd[idx].Register(this.gameObject);

			// Set delegates to get notified on changes or when the user interacts with the ad.
			lstInterAd[idx].InterstitialAdDidLoad = () =>
			{
				UpdateInterFlag(idx, true);
				OnMsgOut("Ins X Loaded");
				clsADMgr.OnTraceEvent(ADsTraceUnitID.ins_x_loaded);
			};
			lstInterAd[idx].InterstitialAdDidFailWithError = (error) =>
			{
				// Clearing the flag on failure lets the next timer pass request this slot again,
				// with a new ad; the failed one is released.
				UpdateInterFlag(idx, false);
				tAds.Dispose();
				OnMsgOut(error);
			};
			lstInterAd[idx].InterstitialAdWillLogImpression = () =>
			{
				OnMsgOut("Interstitial ad logged impression.");
			};
			// Ad Callbacks
			lstInterAd[idx].InterstitialAdDidClick = () =>
			{
				// unknow means no click trace was given to ShowInterstitial, so only the tap
				// notification reaches clsADMgr.
				if (eClickID != ADsTraceUnitID.unknow)
				{
					OnMsgOut("Ins Click : " + eClickID.ToString());
					clsADMgr.OnTraceEvent(eClickID);
				}
				clsADMgr.OnInsterstitialTap();
			};

			lstInterAd[idx].interstitialAdDidClose = () =>
			{
				OnMsgOut("Interstitial ad did close.");

				// The closed ad is disposed. ShowInterstitial already cleared its flag, so the
				// timer creates a new ad for this slot.
				if (tAds != null)
				{
					tAds.Dispose();
				}
			};

			lstInterAd[idx].interstitialAdActivityDestroyed = () =>
			{
				OnMsgOut("Interstitial activity destroyed without being closed first.");
				OnMsgOut("Game should resume.");
			};

			OnMsgOut("Ins X Require");
			clsADMgr.OnTraceEvent(ADsTraceUnitID.ins_x_require);

			// Initiate the request to load the ad.
			lstInterAd[idx].LoadAd();
		}

		//播放廣告 ; eClessID:點擊廣告
		public void ShowInterstitial(int idx, ADsTraceUnitID showid, ADsTraceUnitID clickid)
		{
			// Does nothing unless the slot is loaded. idx must be in range, for example a result
			// of GetLoadedInterIdx other than -1.
			if (lstInterLoaded[idx])
			{
				eShowID = showid;
				eClickID = clickid;
				OnMsgOut("Ins Show : " + eShowID.ToString());
				clsADMgr.OnTraceEvent(eShowID);
				lstInterAd[idx].Show();
				// Clearing the flag after Show lets the next timer pass load a replacement.
				UpdateInterFlag(idx, false);
			}
		}

		#endregion

		#region 獎勵視頻廣告

		//初始狀態
		private void UnableAllRVFlag()
		{
			lstRVLoaded.Clear();
			for (int i = 0; i < lstRVID.Count; i++)
			{
				lstRVLoaded.Add(false);
			}
		}

		//刷新狀態
		private void UpdateRVFlag(int i, bool b)
		{
			lstRVLoaded[i] = b;
		}

		//得到已准備好的獎勵視頻廣告（可播放的）
		public int GetLoadedRVIdx()
		{
			int rID = -1;
			for (int i = 0; i < lstRVLoaded.Count; i++)
			{
				if (lstRVLoaded[i] == true)
				{
					rID = i;
					break;
				}
			}

			return rID;
		}

		//讀取廣告
		private void LoadRewardedVideo(int idx)
		{
			string rvid = lstRVID[idx];
			// A loaded video stays in its slot until it is shown.
			if (lstRVLoaded[idx] == true)
			{
				return;
			}

			// Create the rewarded video unit with a placement ID (generate your own on the Facebook app settings). Use different ID for each ad placement in your game.
			lstRVAd[idx] = new RewardedVideoAd(rvid);

			// Set delegates to get notified on changes or when the user interacts with the ad.
			RewardedVideoAd rv = lstRVAd[idx];

			rv.Register(this.gameObject);

			// Reset before any handler can run. The close handler reads it to choose between the
			// true and false callbacks.
			rv.bIsRVComplete = false;
			// Set delegates to get notified on changes or when the user interacts with the ad.
			rv.RewardedVideoAdDidLoad = () =>
			{
				UpdateRVFlag(idx, true);
				OnMsgOut("RV Loaded");
				clsADMgr.OnTraceEvent(ADsTraceUnitID.rw_x_loaded);
			};
			rv.RewardedVideoAdDidFailWithError = (error) =>
			{
				UpdateRVFlag(idx, false);
				rv.Dispose();
				OnMsgOut("RV Error: " + error);
			};
			rv.RewardedVideoAdWillLogImpression = () =>
			{
				OnMsgOut("RewardedVideo ad logged impression.");
			};

			rv.RewardedVideoAdDidClick = () =>
			{
				OnMsgOut("OnVideoTap");
				clsADMgr.OnVideoTap();
				// A click also marks the video as earned, so closing after a click reports true
				// even if the complete event never came.
				rv.bIsRVComplete = true;
			};

			rv.RewardedVideoAdComplete = () =>
			{
				OnMsgOut("RewardedVideo ad Complete.");
				UpdateRVFlag(idx, false);
				rv.bIsRVComplete = true;
			};

			// The caller learns the result here: true if the video completed or was clicked, false
			// otherwise. The ad is then disposed, and the cleared flag lets the timer load a new
			// one.
			rv.RewardedVideoAdDidClose = () =>
			{
				OnMsgOut("------------- RewardedVideo ad DidClose rv.bIsRVComplete" + rv.bIsRVComplete) ;
				UpdateRVFlag(idx, false);
				if (rv.bIsRVComplete)
				{
					CallbackTrue();
				}
				else
				{
					CallbackFalse();
				}

				if (rv != null)
				{
					rv.Dispose();
				}
			};

			rv.rewardedVideoAdActivityDestroyed = () =>
			{
				OnMsgOut("Rewarded video activity destroyed without being closed first.");
				OnMsgOut("Game should resume. User should not get a reward.");

				// If the ad activity is destroyed without closing, the caller gets false.
				UpdateRVFlag(idx, false);
				CallbackFalse();
			};

			OnMsgOut("RV Require");
			clsADMgr.OnTraceEvent(ADsTraceUnitID.rw_x_require);
			rv.LoadAd();
		}

		/// <summary>
		/// On every resume, CallbackFalse runs one second later. If a callback is still stored at
		/// that point, it receives false and is cleared.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if (!pause)
			{
				// when the ad is triggered by an direct user action on Android, this callback will also
				// be called, so a short delay is used to check if the game is really focused again
				Invoke("CallbackFalse", 1f);
			}
		}

		/// <summary>
		/// Calls and then clears VideoEndCallBack. Whichever of CallbackFalse and CallbackTrue runs
		/// first decides the result, and the other then does nothing.
		/// </summary>
		private void CallbackFalse()
		{
			OnMsgOut("------------- CallbackFalse");
			if (VideoEndCallBack != null)
			{
				VideoEndCallBack(false);
			}

			VideoEndCallBack = null;
		}

		private void CallbackTrue()
		{
			OnMsgOut("------------- CallbackTrue");
			if (VideoEndCallBack != null)
			{
				VideoEndCallBack(true);
			}
			VideoEndCallBack = null;
		}

		//播放廣告
		public void ShowRewardVideo(Action<bool> cb)
		{
			// Uses the lowest loaded slot. The flag is cleared before Show, so the timer reloads
			// this slot whatever the outcome.
			int idx = GetLoadedRVIdx();
			OnMsgOut("------------- ShowRewardVideo idx =" + idx);
			if (idx != -1)
			{
				VideoEndCallBack = cb;
				UpdateRVFlag(idx, false);
				if (lstRVAd[idx] != null)
				{
					OnMsgOut("------------- ShowRewardVideo  Show idx =" + idx);
					lstRVAd[idx].Show();
				}
				else
				{
					// A slot flagged as loaded but holding no ad object is answered with false at
					// once.
					OnMsgOut("------------- ShowRewardVideo  Null False idx =" + idx);
					VideoEndCallBack = null;
					cb(false);
				}


			}
			else
			{
				// With no loaded video, cb is called synchronously with false.
				OnMsgOut("------------- ShowRewardVideo  -1 False idx =" + idx);
				VideoEndCallBack = null;
				cb(false);
			}
		}

		#endregion

		//清除廣告
		private void OnDestroy()
		{
			// Disposes every ad still held, of both kinds, and empties both ad lists. The flag and
			// ID lists are left unchanged.
			if (lstRVAd != null && lstRVAd.Count > 0)
			{
				for (int i = 0; i < lstRVAd.Count; i++)
				{
					if (lstRVAd[i] != null)
					{
						lstRVAd[i].Dispose();
						lstRVAd[i] = null;
					}
				}
				lstRVAd.Clear();
			}

			if (lstInterAd != null && lstInterAd.Count > 0)
			{
				for (int i = 0; i < lstInterAd.Count; i++)
				{
					if (lstInterAd[i] != null)
					{
						lstInterAd[i].Dispose();
						lstInterAd[i] = null;
					}
				}

				lstInterAd.Clear();
			}
		}

		private void OnMsgOut(string s)
		{
			if (bMsgOut && clsADMgr != null)
			{
				clsADMgr.OnMsgOut("Audience", s);
			}

		}

		public void ClearAds()
		{

			// Disposes and removes only the interstitials. Rewarded videos and all loaded flags
			// are left unchanged.
			if (lstInterAd != null && lstInterAd.Count > 0)
			{
				for (int i = 0; i < lstInterAd.Count; i++)
				{
					if (lstInterAd[i] != null)
					{
						lstInterAd[i].Dispose();
						lstInterAd[i] = null;
					}
				}

				lstInterAd.Clear();
			}

		}
	}

}
