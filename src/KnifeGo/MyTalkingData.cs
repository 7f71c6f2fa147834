/*
 * Starts a TalkingData session with an app key chosen by ID kind and a fixed googleplay channel,
 * and registers the device as the account. It then forwards purchases, level begin, complete and
 * fail, and named events. Names are built by string concatenation, and most numeric parts are
 * padded to five digits. The session ends when the component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
	public class MyTalkingData : MonoBehaviour
	{
		private SDKMgr clsADMgr;
		private TDGAAccount clsAccount;

		public AdsIdKind MyIdKind = AdsIdKind.Test;

		private string sAppKey = string.Empty;
		private readonly string sChannel = "googleplay";

		private bool bOverTime;

		public void InitMe(bool overtime, SDKMgr admgr)
		{
			clsADMgr = admgr;
			bOverTime = overtime;
			// OverTime true forces the Tornevel key. Otherwise the inspector kind decides, and
			// unknown kinds use the same key as Tornevel.
			if (bOverTime)
			{
				MyIdKind = AdsIdKind.Tornevel;
			}

			switch (MyIdKind)
			{
				case AdsIdKind.Tornevel:
					sAppKey = "TALKINGDATA_APP_KEY_1";
					break;
				case AdsIdKind.Hippo:
					sAppKey = "TALKINGDATA_APP_KEY_2";
					break;
				default:
					sAppKey = "TALKINGDATA_APP_KEY_1";
					break;
			}


			TalkingDataGA.OnStart(sAppKey, sChannel);
			// The device's unique identifier serves as the account ID.
			clsAccount = TDGAAccount.SetAccount(SystemInfo.deviceUniqueIdentifier);
			clsADMgr.OnMsgOut("TalkingData", "Appkey=" + sAppKey);
		}

		public void RunEvent(string eventid)
		{
			SendEvent(eventid);
		}

		public void RunEvent(string eventid, string label)
		{
			// Event and label are joined with an underscore: "shop" and "open" give "shop_open".
			SendEvent(eventid + "_" + label);
		}

		public void BuyKnife1(int knifeid)
		{
			// The item name pads the ID to five digits: knifeid 42 gives "buy_00042".
			TDGAItem.OnPurchase("buy_"+knifeid.ToString("D5"), 1, 1);
		}

		public void BuyKnife8(int knifeid)
		{
			TDGAItem.OnPurchase("buy_"+ knifeid.ToString("D5"), 1, 8);
		}

		public void BuyNoAds()
		{
			TDGAItem.OnPurchase("noads", 1, 2);
		}


		public void UseKnife(int knifeid)
		{
			// No padding here: knifeid 42 gives "use_knife_42".
			SendEvent("use_knife_" + knifeid.ToString());
		}

		public void StartLevel(string mode, int lvl)
		{
			// The mission ID is the mode followed by the padded level: "m" and 7 give "m00007".
			// StartLevel, FinishLevel and FailLevel must receive the same mode and level to refer
			// to one mission.
			string did = mode + lvl.ToString("D5");
			TDGAMission.OnBegin(did);
		}

		public void FinishLevel(string mode, int lvl)
		{
			string did = mode + lvl.ToString("D5");
			TDGAMission.OnCompleted(did);
		}

		public void FailLevel(string mode, int lvl)
		{
			string did = mode + lvl.ToString("D5");
			TDGAMission.OnFailed(did, "failed");
		}

		public void SignIn()
		{

		}

		public void SignOff()
		{

		}





		public void SmallRedAndBlackWin(int times)
		{
			// No separator before the count: times 3 gives "small_win00003".
			SendEvent("small_win" + times.ToString("D5"));
		}

		public void SmallRedAndBlackLose()
		{
			SendEvent("small_lose");
		}

		public void BigRedAndBlackWin(int times)
		{
			SendEvent("big_win" + times.ToString("D5"));
		}

		public void BigRedAndBlackLose()
		{
			SendEvent("big_lose");
		}

		public string GetChannelStr()
		{
			return sChannel;
		}

		//--Local-------------------------
		private void	SendEvent(string eid)
		{
			// Events carry no parameters, so a null dictionary is passed.
			Dictionary<string, object> kvs = null;

			TalkingDataGA.OnEvent(eid, kvs);
		}

		private void OnDestroy()
		{
			TalkingDataGA.OnEnd();
		}
	}

}
