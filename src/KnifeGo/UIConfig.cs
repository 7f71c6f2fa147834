/*
 * Settings screen. On opening, it sets each slide toggle from the saved sound, music, vibration,
 * hand and language values, and shows the no-ads button only when no-ads is off. Each toggle
 * handler writes its value and saves at once, so nothing needs confirming on close. A hidden
 * counter switches the tester mode through GameManager after five taps, and the version text turns
 * green while that mode is on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIConfig : AniUI
    {
        public UIGroup clsTopBar;
        public UIGroup clsBottom;

        public SlideBtn sldBtnSnd;
        public SlideBtn sldBtnMusic;
        public SlideBtn sldVibrate;
        public SlideBtn sldRightHand;
        public SlideBtn sldLanguage;

        public GameObject objBtnNoAds;

        public BgCommon clsBgCommon;
        public Text txtNoAdsPrice;
        public Text txtBgID;
        public Text txtVersion;

        /// <summary>
        /// Tester gesture is ignored unless this flag is set. The count only restarts through
        /// ClearHippoTestClickCount or after a switch.
        /// </summary>
        public bool bHippoTestEnable = false;
        int nHippoTestClickCount = 0;
        protected override void OnAniIn(Action cb)
        {
            GameManager.Inst.PlaySnd(10);
            txtBgID.text = "BG ID - " + clsBgCommon.GetBkID();

            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bSoundOn) sldBtnSnd.SetOn();
            else sldBtnSnd.SetOff();

            if (GameManager.Inst.clsSaveLoadManager.GetMusic()) sldBtnMusic.SetOn();
            else sldBtnMusic.SetOff();

            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bVibrateOn) sldVibrate.SetOn();
            else sldVibrate.SetOff();

            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn) sldRightHand.SetOn();
            else sldRightHand.SetOff();

            // Language 0 is shown as the toggle's on state. Any other value shows off.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel == 0) sldLanguage.SetOn();
            else sldLanguage.SetOff();

            UpdateNoAdsBtn();
            clsTopBar.OnGroupShow();
            clsBottom.OnGroupShow();

            base.OnAniIn(cb);
        }

        protected override void OnAniOut(Action cb)
        {
            clsTopBar.OnGroupHide();
            clsBottom.OnGroupHide();
            base.OnAniOut(cb);
        }

        public void OnTurnSoundOn()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bSoundOn = true;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnSoundOff()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bSoundOn = false;
            GameManager.Inst.clsSaveLoadManager.Save();
        }

        public void OnTurnMusicOn()
        {
            GameManager.Inst.clsSaveLoadManager.SetMusic(true);
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlayMusic(true);
        }

        public void OnTurnMusicOff()
        {
            GameManager.Inst.clsSaveLoadManager.SetMusic(false);
            GameManager.Inst.clsSaveLoadManager.Save();
            // The music handlers also start or stop playback at once, while the sound handlers
            // only change the saved flag and play a click.
            GameManager.Inst.PlayMusic(false);
        }

        public void OnTurnVibrateOn()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bVibrateOn = true;
            GameManager.Inst.clsSaveLoadManager.Save();
            // Turning vibration on vibrates once as feedback.
            GameManager.Inst.OnVibrate();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnVibrateOff()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bVibrateOn = false;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnRightHandOn()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn = true;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnLeftHandOff()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn = false;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnLanguageEn()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel = 0;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void OnTurnLanguageCn()
        {
            GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel = 1;
            GameManager.Inst.clsSaveLoadManager.Save();
            GameManager.Inst.PlaySnd(17);
        }

        public void UpdateNoAdsBtn()
        {
            objBtnNoAds.SetActive(!GameManager.Inst.clsSaveLoadManager.clsSaveData.bNoAds);
        }

        public void ChgBk()
        {
            int i = clsBgCommon.ChgBk();
            txtBgID.text = "BG ID - " + i.ToString();
        }

        /// <summary>
        /// The first tap opens a 4 s window. The fifth tap inside it (count &gt; 4) switches tester
        /// mode and resets the count. For example, five taps in 3 s switch the mode, and four taps
        /// followed by a pause of more than 4 s start over.
        /// </summary>
        public void OnHippoTestClick()
        {
            if (!bHippoTestEnable) return;

            if (nHippoTestClickCount == 0)
            {
                CancelInvoke("ClearHippoTestClickCount");
                Invoke("ClearHippoTestClickCount", 4);
            }

            nHippoTestClickCount++;
            Debug.Log("OnHippoTestClick n=" + nHippoTestClickCount.ToString());

            if (nHippoTestClickCount > 4)
            {
                GameManager.Inst.SwitchHippoTester(UpdateHippoTestFlag);
                nHippoTestClickCount = 0;
            }
        }

        private void ClearHippoTestClickCount()
        {
            nHippoTestClickCount = 0;
        }

        /// <summary>
        /// Callback from SwitchHippoTester with the new state: green version text when on, white
        /// when off.
        /// </summary>
        private void UpdateHippoTestFlag(bool b)
        {
            txtVersion.color = b ? Color.green : Color.white;
        }
    }
}
