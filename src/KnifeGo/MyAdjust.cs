/*
 * Starts Adjust with an app token chosen by ID kind, then sends each game event through it under
 * the event token that table adjust_uid (DBTabs.dicAdjustAdsUID) gives the event's name. An event
 * whose name has no token there is logged and not sent.
 */
using com.adjust.sdk;
using UnityEngine;

namespace KnifeGo
{
    /// <summary>
    /// Call InitMe before any event method: SendEvent reports a missing token through clsADMgr,
    /// which stays null until InitMe sets it.
    /// </summary>
    public class MyAdjust : MonoBehaviour
    {
        private SDKMgr clsADMgr;

        /// <summary>
        /// Set in the inspector. InitMe replaces it with Tornevel when overtime is passed, and any
        /// kind other than Tornevel or Hippo takes the sandbox branch.
        /// </summary>
        public AdsIdKind MyIdKind = AdsIdKind.Test;

        private string sAppToken = string.Empty;
        private bool bOverTime;

        public void InitMe(bool overtime, SDKMgr admgr)
        {
            clsADMgr = admgr;
            bOverTime = overtime;
            if (bOverTime)
            {
                MyIdKind = AdsIdKind.Tornevel;
            }

            // Stays Production unless the default branch below switches it.
            AdjustEnvironment env = AdjustEnvironment.Production;
            switch (MyIdKind)
            {
                case AdsIdKind.Tornevel:
                    sAppToken = "ADJUST_APP_TOKEN_1";
                    break;
                case AdsIdKind.Hippo:
                    sAppToken = "ADJUST_APP_TOKEN_2";
                    break;
                // Test and any unlisted kind reuse the first app token in the Sandbox environment,
                // so their traffic is marked as testing rather than release.
                default:
                    sAppToken = "ADJUST_APP_TOKEN_1";
                    env = AdjustEnvironment.Sandbox;
                    break;
            }

            Adjust.start(new AdjustConfig(sAppToken, env));
            // Logged after start, so the output shows which app token the session used.
            clsADMgr.OnMsgOut("Adjust", "AppToken=" + sAppToken);
        }

        public void RunEvent(string eventid)
        {
            SendEvent(eventid, null, null);
        }

        public void RunEvent(string eventid, string label)
        {
            // The text always goes under the callback key label; the one-argument RunEvent sends
            // the event with no parameter.
            SendEvent(eventid, "label", label);
        }

        public void BuyKnife1(int knifeid)
        {
            // D5 pads the id to five digits, so knife 42 is sent as 00042.
            SendEvent("buy_knife1", "knife_id", knifeid.ToString("D5"));
        }

        public void BuyKnife8(int knifeid)
        {
            SendEvent("buy_knife8", "knife_id", knifeid.ToString("D5"));
        }

        public void BuyNoAds()
        {
            SendEvent("buy_noads", null, null);
        }

        public void UseKnife(int knifeid)
        {
            // Unlike the buy events, the id is not padded here, so knife 42 is sent as 42.
            SendEvent("use_knife", "knife_id", knifeid.ToString());
        }

        public void StartLevel(string mode, int lvl)
        {
            // The mode is joined straight onto the padded level: mode classic with level 7 gives
            // classic00007.
            SendEvent("start_level", "level", mode + lvl.ToString("D5"));
        }

        public void FinishLevel(string mode, int lvl)
        {
            SendEvent("finish_level", "level", mode + lvl.ToString("D5"));
        }

        public void FailLevel(string mode, int lvl)
        {
            SendEvent("fail_level", "level", mode + lvl.ToString("D5"));
        }

        public void SignIn()
        {
            SendEvent("sign_in", null, null);
        }

        public void SignOff()
        {
            SendEvent("sign_off", null, null);
        }

        public void SmallRedAndBlackWin(int times)
        {
            SendEvent("small_win", "times", times.ToString());
        }

        public void SmallRedAndBlackLose()
        {
            SendEvent("small_lose", null, null);
        }

        public void BigRedAndBlackWin(int times)
        {
            SendEvent("big_win", "times", times.ToString());
        }

        public void BigRedAndBlackLose()
        {
            SendEvent("big_lose", null, null);
        }

        private void SendEvent(string name, string key, string value)
        {
            string token;
            // The lookup key is the event name used in this class. Renaming an event here means
            // the matching row key must change too, or the event is dropped with only a log line.
            if (!GameManager.Inst.clsDBTabs.dicAdjustAdsUID.TryGetValue(name, out token))
            {
                clsADMgr.OnMsgOut("Adjust", "No token for " + name);
                return;
            }
            AdjustEvent ev = new AdjustEvent(token);
            // At most one callback parameter is attached; a null key means the event carries none.
            if (key != null)
            {
                ev.addCallbackParameter(key, value);
            }
            Adjust.trackEvent(ev);
        }
    }
}
