/*
 * Holds a channel list and picks an app key by ID kind. Every event method has an empty body, so
 * calls to this class record nothing. InitMe forces the Tornevel kind when OverTime is true, then
 * returns before choosing or logging a key.
 */
using System.Collections.Generic;
using Umeng;
using UnityEngine;

namespace KnifeGo
{
	public class MyUmeng : MonoBehaviour
	{
		/// <summary>
		/// GetChannelStr reads this list at nChannelIdx. The index must be below the list's count,
		/// or the List indexer throws.
		/// </summary>
		public List<string> lstChannelID;
		public int nChannelIdx = 0;

		private SDKMgr clsADMgr;

		private bool bOverTime;

		public AdsIdKind MyIdKind = AdsIdKind.Test;

		private string sUmengAppKey = string.Empty;

		public void InitMe(bool overtime, SDKMgr admgr)
		{
			bOverTime = overtime;
			clsADMgr = admgr;
			if (bOverTime)
			{
				MyIdKind = AdsIdKind.Tornevel;
			}
			// When OverTime is true, no key is chosen and nothing is logged.
			if (bOverTime)
			{
				return;
			}

			switch (MyIdKind)
			{
				case AdsIdKind.Tornevel:
					sUmengAppKey = "UMENG_APP_KEY_1";
					break;
				case AdsIdKind.Hippo:
					sUmengAppKey = "UMENG_APP_KEY_2";
					break;
				default:
					sUmengAppKey = "UMENG_APP_KEY_1";
					break;
			}


			clsADMgr.OnMsgOut("Umeng", "Appkey=" + sUmengAppKey);
		}


		public void RunEvent(string eventid)
		{
		}

		public void RunEvent(string eventid, string label)
		{
		}

		public void BuyKnife1(int knifeid)
		{
		}

		public void BuyKnife8(int knifeid)
		{
		}

		public void BuyNoAds()
		{
		}

		public void UseKnife(int knifeid)
		{
		}

		public void StartLevel(string mode, int lvl)
		{
		}

		public void FinishLevel(string mode, int lvl)
		{
		}

		public void FailLevel(string mode, int lvl)
		{
		}

		public void SignIn()
		{
		}

		public void SignOff()
		{
		}

		public void SmallRedAndBlackWin(int times)
		{
		}

		public void SmallRedAndBlackLose()
		{
		}

		public void BigRedAndBlackWin(int times)
		{
		}

		public void BigRedAndBlackLose()
		{
		}


		public string GetChannelStr()
		{
			// Returns the inspector-configured entry at nChannelIdx, not the fixed channel used by
			// MyTalkingData.
			return lstChannelID[nChannelIdx];
		}

	}
}
