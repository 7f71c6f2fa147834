/*
 * Reads Unity IAP's codeless store listener to decide VIP status and no-ads purchases. InitMe
 * hides the VIP panel and polls CheckIAPReady every 3 seconds, after a 0.6 second wait, until the
 * store has initialised. Once ready, CheckIAPReady looks up the "vip1" product and caches its
 * localised price. If the receipt check passes, it grants the VIP perks: auto-refilling hearts,
 * four max hearts, no ads and the VIP corner. Otherwise it shows the VIP button. CheckIsNoAdsDelay
 * separately checks the "noads" receipt 15 seconds after it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace KnifeGo
{
    public class IAPMgr : MonoBehaviour
    {

        public UIMain clsUIMain;

        /// <summary>
        /// CheckIAPReady fills this once the store is ready and the product exists. It stays unset
        /// before then.
        /// </summary>
        [HideInInspector]
        public string sVIP1Price;

        public void InitMe()
        {
            // CancelInvoke drops every pending Invoke on this component, including a delayed
            // CheckIsNoAds, before polling restarts.
            CancelInvoke();
            InvokeRepeating("CheckIAPReady", 0.6f, 3f);
            clsUIMain.clsUIVIP.HideMe();
        }


        private void CheckIAPReady()
        {
            if (CodelessIAPStoreListener.initializationComplete)
            {
                // Polling ends only here. While the store is not ready, the VIP button stays
                // hidden and the check repeats every 3 seconds.
                CancelInvoke();
                Product p = CodelessIAPStoreListener.Instance.GetProduct("vip1");
                if (p != null)
                {
                    sVIP1Price = p.metadata.localizedPriceString;
                    // The receipt check decides VIP status. An undecodable receipt, or one missing
                    // the needed fields, counts as not VIP.
                    if (CheckIfProductIsAvailableForSubscriptionManager(p.receipt))
                    {
                        MsgOut("IS VIP1");
                        // These GameManager settings are only ever switched on here. The else
                        // branch leaves them unchanged.
                        GameManager.Inst.bAutoFullHeart = true;
                        GameManager.Inst.nPlayerMaxHeart = 4;
                        GameManager.Inst.bIsVIP1 = true;
                        //无广告机制。
                        SDKMgr.Inst.ClearAdsAll();
                        clsUIMain.HideBtnVIP();
                        clsUIMain.ShowVipCorner();
                    }
                    else
                    {
                        MsgOut("NOT VIP1");
                        clsUIMain.ShowBtnVIP();
                        clsUIMain.HideVipCorner();
                    }
                }
                else
                {
                    // With no "vip1" product in the catalogue, the button stays hidden and no VIP
                    // state is set.
                    clsUIMain.HideBtnVIP();
                }
            }
            else
            {
                clsUIMain.HideBtnVIP();
            }
        }

        /// <summary>
        /// Reads the price live instead of using the cached field. Returns an empty string until
        /// the store has initialised and the product exists.
        /// </summary>
        public string GetVIP1Price()
        {
            if (CodelessIAPStoreListener.initializationComplete)
            {
                Product p = CodelessIAPStoreListener.Instance.GetProduct("vip1");
                if (p != null)
                {
                    return p.metadata.localizedPriceString;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Returns true for a Google Play receipt whose nested developerPayload holds both trial
        /// keys. It also returns true for Apple App Store, Amazon or Mac App Store receipts without
        /// further checks. Any other store, or any missing field, gives false.
        /// </summary>
        private bool CheckIfProductIsAvailableForSubscriptionManager(string receipt)
        {
            // The receipt is a JSON wrapper whose Store names the store and whose Payload is
            // itself a JSON string.
            var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
            if (receipt_wrapper == null)
            {
                return false;
            }
            if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
            {
                MsgOut("The product receipt does not contain enough information");
                return false;
            }
            var store = (string)receipt_wrapper["Store"];
            var payload = (string)receipt_wrapper["Payload"];

            if (payload != null)
            {
                switch (store)
                {
                    case "GooglePlay":
                        {
                            // On Google Play, three decodes are nested: the Payload's json field
                            // is another JSON string, and its developerPayload is yet another.
                            var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                            if (!payload_wrapper.ContainsKey("json"))
                            {
                                MsgOut("The product receipt does not contain enough information, the 'json' field is missing");
                                return false;
                            }
                            var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                            if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                            {
                                MsgOut("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                                return false;
                            }
                            var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                            var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                            // Both trial keys must be present, but their values are never read.
                            if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial")
                                || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                            {
                                MsgOut("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                                return false;
                            }
                            return true;
                        }
                    case "AppleAppStore":
                    case "AmazonApps":
                    case "MacAppStore":
                        {
                            // These stores are accepted on the wrapper fields alone.
                            return true;
                        }
                    default:
                        {
                            return false;
                        }

                }
            }
            return false;
        }

        /// <summary>
        /// 检查noads是不是购买好了。
        /// </summary>
        public void CheckIsNoAdsDelay()
        {
            Invoke("CheckIsNoAds", 15.0f);
        }

        /// <summary>
        /// Skips the lookup when the save data already records no-ads. Otherwise, any receipt on
        /// the "noads" product triggers DoNoAds.
        /// </summary>
        private void CheckIsNoAds()
        {
            if (!GameManager.Inst.clsSaveLoadManager.clsSaveData.bNoAds)
            {
                Product p = CodelessIAPStoreListener.Instance.GetProduct("noads");
                if (p != null && p.hasReceipt)
                {
                    GameManager.Inst.DoNoAds();
                }
            }
        }

        /// <summary>
        /// Prints only when an SDKMgr instance exists, tagging each line with IAPMgr and ending it
        /// with a newline.
        /// </summary>
        private void MsgOut(string s)
        {
            if (SDKMgr.Inst != null)
                SDKMgr.Inst.OnMsgOut("IAPMgr", s + "\n");
        }

    }
}
