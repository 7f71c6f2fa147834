/*
 * Runs an admin debug panel that appears only on devices whose SystemInfo.deviceUniqueIdentifier
 * is a key of a built-in table. InitMe decides visibility and isAdmin. The button handlers then
 * send level scripts to GameManager while the GAME UI is shown, trigger an admin kill and clear
 * cooldowns on two BtnTimeReward buttons. They also toggle the ads debug and admin areas, clear
 * the log and switch between the no-ads and ads states.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
    public class TestLvScript : MonoBehaviour {
        public GameObject objAdsDebug;
        public GameObject objTextHelp;
        public GameObject objAdminArea;
        public InputField clsInputField;
        public GameObject objBtnKill;
        public Text txtInfo;
        public Text txtLog;
        public BtnTimeReward clsDaily;
        public BtnTimeReward clsTime;
        public ShowFPS clsShowFPS;

        /// <summary>
        /// Maps device identifiers to a label shown in txtInfo; it is built once, on the first
        /// InitMe.
        /// </summary>
        private Dictionary<string, string> dicAdminLib;

        /// <summary>
        /// Set by InitMe; OnVibrate does nothing while it is false.
        /// </summary>
        [HideInInspector]
        public bool isAdmin = false;

        /// <summary>
        /// Script sent by OnRunClick when the input field is empty after its spaces are removed.
        /// </summary>
        string sDefaultScript = "+c,3,150;+c,1,110;r,0;Kc,0;Kc,4;Kc,8;Kc,12;Kc,16;Kc,20;Kc,24;Kc,28;Kc,32;Hc,3,2;Hc,3,6;Hc,3,10;Hc,3,14;Hc,3,18;Hc,3,22;Hc,3,26;Hc,3,30;Hc,3,34;cc,3";

        string sUDID = string.Empty;

        public void InitMe(bool show) {
            // Input and info text start hidden on every call; OnRunClick shows them again.
            this.clsInputField.gameObject.SetActive(false);
            this.txtInfo.gameObject.SetActive(false);

            if(dicAdminLib == null) {
                dicAdminLib = new Dictionary<string, string>() {
                    { "ca469780442b5f35aa553483fdab65b8", "Scale.HuaWei-Tester" },
                    { "ae13608b304511e0c912be90cebfd491", "Scale.RedMi-Tester" },
                    { "4922d0b55169fa76f5c35dccfab03f5b9dbda4d3", "Scale.DESKTOP-Tester" },
                    { "E3EFDC8D-0549-518D-9A1C-222001E9EFB1", "mac.MAC-Tester" }
                };
            }

            sUDID = SystemInfo.deviceUniqueIdentifier;
            this.objTextHelp.SetActive(false);
            if (this.dicAdminLib.ContainsKey(sUDID)) {
                this.txtInfo.text = this.dicAdminLib[sUDID];
                this.isAdmin = true;

                // For admins, show sets the panel's visibility; non-admins always get a hidden
                // panel.
                if (show) {
                    this.gameObject.SetActive(true);
                }
                else {
                    this.gameObject.SetActive(false);
                }
            }
            else {
                this.gameObject.SetActive(false);
                this.isAdmin = false;
            }
        }

        public void OnHelpClick() {
            this.objTextHelp.SetActive(!objTextHelp.activeSelf);
        }

        public void OnRunClick() {
            if (GameManager.Inst.clsUIManager.IsUIShow(AniUI.AniUITag.GAME)) {
                if (!this.clsInputField.gameObject.activeSelf) {
                    this.clsInputField.gameObject.SetActive(true);
                }
                if (!this.txtInfo.gameObject.activeSelf) {
                    this.txtInfo.gameObject.SetActive(true);
                }

                // Spaces are stripped and written back to the field before the script is sent.
                this.clsInputField.text = clsInputField.text.Replace(" ", string.Empty);
                if (string.IsNullOrEmpty(this.clsInputField.text)) {
                    this.clsInputField.text = this.sDefaultScript;
                }

                GameManager.Inst.OnTestLvScript(this.clsInputField.text);
            }
        }

        public void OnKillClick() {
            if (GameManager.Inst.clsUIManager.IsUIShow(AniUI.AniUITag.GAME)) {
                GameManager.Inst.AdminKill();
                Debug.Log("AdminKill");
            }
        }

        /// <summary>
        /// Admins toggle the panel and get a vibration; for anyone else this does nothing.
        /// </summary>
        public void OnVibrate() {
            if (this.isAdmin) {
                this.gameObject.SetActive(!this.gameObject.activeSelf);
                Handheld.Vibrate();
            }
        }

        public void OnClearCD() {
            this.clsDaily.ClearCD();
            this.clsTime.ClearCD();
        }

        public void OnShowAdsDebug() {
            this.objAdsDebug.SetActive(!this.objAdsDebug.activeSelf);
        }

        public void OnStarShow() {
            this.objAdminArea.SetActive(!this.objAdminArea.activeSelf);
            // The ads debug area follows the admin area's new state; closing the area also hides
            // the input and info text and re-enables the FPS display.
            this.objAdsDebug.SetActive(this.objAdminArea.activeSelf);

            if (!this.objAdminArea.activeSelf) {
                this.clsInputField.gameObject.SetActive(false);
                this.txtInfo.gameObject.SetActive(false);
                this.clsShowFPS.enabled = true;
            }
        }

        public void OnClearLog() {
            this.txtLog.text = string.Empty;
        }

        public void OnAdClear() {
            // Each call flips the saved no-ads state: with bNoAds set, ads are reopened, otherwise
            // DoNoAds runs.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bNoAds) {
                GameManager.Inst.DoReopenAds();
            }
            else {
                GameManager.Inst.DoNoAds();
            }
        }
    }
}
