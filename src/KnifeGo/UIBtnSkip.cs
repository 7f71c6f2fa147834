/*
 * Shows a skip-stage button with a countdown. ShowMe takes the skip count, last skip time, boss id
 * and target stage. If more than nCDSec seconds have passed since the last skip, it writes a reset
 * record to "ClassicSkipData" and returns without showing. Otherwise the first two skips are free
 * through a rewarded video when one is loaded, and later skips cost nBasePrice + nStepPrice ×
 * count. UpdateTime ticks once a second to drive the text and the spin portal, and hides the
 * button at zero. UpdateByClickSkipBtn saves the new count and time as a comma-separated record.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace KnifeGo
{
    public class UIBtnSkip : MonoBehaviour
    {
        public Text txtSkipStage;
        public Text txtADS;
        public Text txtPrice;
        public Text txtCDTimes;
        public CanvasGroup cgBtn;

        public int nBasePrice = 30;
        public int nStepPrice = 30;
        public int nCDSec = 900; // 15分鐘

        public SpinPortal clsSpinPortal;

        /// <summary>
        /// Seconds left in the cooldown. UpdateTime decrements it after each display, and the
        /// fraction nSec / nCDSec drives the portal.
        /// </summary>
        int nSec;

        int nSkipStage;
        DateTime dtLastSkipTime;

        int nBossID;
        int nMaxStage;
        int nPrice;

        /// <summary>
        /// 外部顯示出來
        /// </summary>
        public void ShowMe(int skipcnt, DateTime lastclicktime, int bossid, int maxstage)
        {
            // 它不應該被出現，因為剩餘時間過了，所以它當作0去運作
            if ((DateTime.Now - lastclicktime).TotalSeconds > nCDSec)
            {
                skipcnt = 0;
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = "0," + DateTime.MinValue.ToString() + ",10000,0";
                return;
            }

            nSkipStage = skipcnt;
            dtLastSkipTime = lastclicktime;
            nBossID = bossid;
            nMaxStage = maxstage;

            txtSkipStage.text = "SKIP TO STAGE " + nMaxStage.ToString();

            gameObject.SetActive(true);
            // Stops any running fade so a hide that is still in progress cannot finish after this
            // fade-in, and CancelInvoke stops an earlier UpdateTime before a new one is scheduled.
            StopAllCoroutines();
            StartCoroutine(FadeAlpha(0, 1, 0.5f));
            CancelInvoke();

            if (nSkipStage < 2 && SDKMgr.Inst.IsRewardVideoFilled()) // 第一二次是免費跳關
            {
                txtADS.gameObject.SetActive(true);
                txtPrice.gameObject.SetActive(false);
                txtCDTimes.gameObject.SetActive(true);
                // Example: last skip 300 s ago with nCDSec 900 gives nSec 600, a portal fraction
                // of 0.667 and the text "10:00".
                nSec = nCDSec - (int)(DateTime.Now.Subtract(dtLastSkipTime).TotalSeconds);
                InvokeRepeating("UpdateTime", 0, 1);
                nPrice = 0;
            }
            else
            {
                txtADS.gameObject.SetActive(false);
                // Example: with base 30, step 30 and two prior skips, the price is 30 + 30 × 2 =
                // 90. A price of 0 marks the free ad path for GetSkipData and GetPrice.
                nPrice = nBasePrice + nStepPrice * nSkipStage;
                txtPrice.text = nPrice.ToString();
                txtPrice.gameObject.SetActive(true);
                nSec = nCDSec - (int)(DateTime.Now.Subtract(dtLastSkipTime).TotalSeconds);
                InvokeRepeating("UpdateTime", 0, 1); // 每秒刷新一次時間
                txtCDTimes.gameObject.SetActive(true);
            }

            float f = (float)nSec / nCDSec;
            clsSpinPortal.ShowMe(f);

            GameManager.Inst.PlaySnd(40);
        }

        IEnumerator FadeAlpha(float frm, float to, float t, Action cb = null)
        {
            float dt = 0;
            cgBtn.alpha = frm;
            while (dt < t)
            {
                cgBtn.alpha = Mathf.Lerp(frm, to, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }
            cgBtn.alpha = to;
            if (cb != null) cb.Invoke();
        }

        public void GetSkipData(Action<int, int, int> cb)
        {
            cb.Invoke(nBossID, nMaxStage, nPrice);
        }

        public int GetPrice()
        {
            return nPrice;
        }

        /// <summary>
        /// The fade runs only if the button is active, but the portal is hidden either way.
        /// </summary>
        public void HideMe()
        {
            if (gameObject.activeSelf)
            {
                GameManager.Inst.PlaySnd(41);
                StopAllCoroutines();
                StartCoroutine(FadeAlpha(1, 0, 0.5f, () =>
                {
                    gameObject.SetActive(false);
                }));
            }

            clsSpinPortal.HideMe();
        }

        public void HideMeDirect()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
            clsSpinPortal.HideMeDirect();
        }

        /// <summary>
        /// Re-shows with the stored values. The elapsed check is repeated because the inner ShowMe
        /// returns early, without showing, once the cooldown has passed.
        /// </summary>
        public void ShowMe()
        {
            ShowMe(nSkipStage, dtLastSkipTime, nBossID, nMaxStage);
            if ((DateTime.Now - dtLastSkipTime).TotalSeconds > nCDSec) return;
            float f = (float)nSec / nCDSec;
            clsSpinPortal.ShowMe(f);
        }

        void UpdateTime()
        {
            if (nSec <= 0)
            {
                nSec = 0;
                CancelInvoke();
                txtCDTimes.gameObject.SetActive(false);
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = "0," + DateTime.MinValue.ToString() + ",10000,0";
                HideMe();
                return;
            }

            // Formats minutes and seconds within the hour. For example, 125 gives (125 % 3600) /
            // 60 = 2 and 125 % 60 = 5, so "02:05".
            txtCDTimes.text = string.Format("{0:D2}:{1:D2}", (nSec % 3600) / 60, nSec % 60);

            float f = (float)nSec / nCDSec;
            clsSpinPortal.UpdateMe(f);

            nSec--;
        }

        /// <summary>
        /// The count is incremented even when the misc dictionary is null, but only saved into it
        /// when the dictionary exists. Save runs either way.
        /// </summary>
        public void UpdateByClickSkipBtn()
        {
            nSkipStage++;
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc != null)
            {
                string s = nSkipStage.ToString() + "," + DateTime.Now.ToString() + "," + nBossID.ToString() + "," + nMaxStage.ToString();
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = s;
            }
            GameManager.Inst.clsSaveLoadManager.Save();
        }

        public void SkipIn(Action cb)
        {
            CancelInvoke();
            GameManager.Inst.PlaySnd(42);
            clsSpinPortal.SkipIn(cb);
        }

        public void OnTouchBtn()
        {
            GameManager.Inst.PlaySnd(17);
            clsSpinPortal.OnTouch();
        }
    }
}
