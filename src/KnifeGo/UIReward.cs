/*
 * Runs the red-or-black gamble on a timed coin reward. InitMe lights the light where the last spin
 * stopped, shows the stake and starts a once-a-second ad check. OnStart draws a random target
 * light, and LightsRun animates towards it before CheckIfWin doubles the stake or zeroes it. The
 * stake in nTomatoCnt is shared by every path: OnTake pays it as is, OnTake3Click pays three times
 * it after a rewarded video, and both go through DoTake, which also restarts the reward timer and
 * saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIReward : MonoBehaviour
    {
        public Text txtTomatoCnt;
        /// <summary>
        /// Current stake shown on the wheel; it doubles on each win and drops to zero on a loss or
        /// after a payout.
        /// </summary>
        private int nTomatoCnt;

        // red = true, black = false
        private bool bIsRed;

        /// <summary>
        /// True only while LightsRun is animating; OnStart uses it to tell a tap mid-spin from a
        /// fresh spin.
        /// </summary>
        private bool bisRun;
        public GameObject objBtnTake;
        public Button btnTake3;
        public GameObject objBtnRed;
        public GameObject objBtnBlack;
        public GameObject objBtnHome;
        /// <summary>
        /// Target light of the current spin, drawn in OnStart; it stays -1 until the first spin.
        /// </summary>
        private int nIdx = -1;
        /// <summary>
        /// Light where the previous spin stopped, kept across InitMe calls; -1 makes InitMe pick a
        /// random starting light.
        /// </summary>
        private int nLastIdx = -1;
        public Animator aniTomato;
        public SlidingNumber clsTxtTomato;
        public List<Image> lstLights;
        /// <summary>
        /// Index 0 is the unlit colour and index 1 the lit one, as TurnOnLight uses them.
        /// </summary>
        public List<Color> lstColor;

        /// <summary>
        /// Wins in a row since InitMe or the last loss, passed to the win analytics on payout.
        /// </summary>
        private int nCombo;
        /// <summary>
        /// Chooses whether wins and losses are reported through the Big or the Small analytics
        /// calls; InitMe sets it from its first argument, where 0 means Small.
        /// </summary>
        private bool bBig;
        public Image imgTake3Bk;
        public Text txtTake3;
        public GameObject objTake3Wait;
        public Color cTake3;

        public void InitMe(int i, int tn)
        {
            if (nLastIdx == -1)
            {
				nLastIdx = UnityEngine.Random.Range(0, lstLights.Count);
			}
            TurnOnLight(nLastIdx);
            nTomatoCnt = tn;
            clsTxtTomato.InitMe(nTomatoCnt);
            objBtnTake.SetActive(true);
            btnTake3.gameObject.SetActive(true);
            objBtnRed.SetActive(true);
            objBtnBlack.SetActive(true);
            objBtnHome.SetActive(false);
            gameObject.SetActive(true);
            bisRun = false;
            nCombo = 0;
            if (i == 0)
            {
                bBig = false;
            }
            else
            {
                bBig = true;
            }

            // Polls CheckAdsEnable at once and then every second, so btnTake3 stays greyed while
            // no rewarded video is ready; every payout or outcome cancels it.
            InvokeRepeating("CheckAdsEnable",0,1);
        }

        void DoTake(int coins)
        {
            // A zero payout skips granting and analytics but still restarts the timer below, so
            // taking with nothing at stake only resets it.
            if (coins > 0)
            {
                GameManager.Inst.AddApple(coins, true);
                GameManager.Inst.PlayCoinsReward();
                if (bBig)
                {
                    SDKMgr.Inst.BigRedAndBlackWin(nCombo);
                }
                else
                {
                    SDKMgr.Inst.SmallRedAndBlackWin(nCombo);
                }

                // The stake is zeroed before StopSpin, so a second take pays nothing and OnHideMe
                // can close the panel.
                nTomatoCnt = 0;
                clsTxtTomato.SetNumber(0);
                StopSpin();
            }

            // The timer of the button that opened the panel restarts on every take, paid or not, and is saved at once.
            if (bBig)
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtDailyReward = DateTime.Now;
                GameManager.Inst.clsDailyReward.InitMe(GameManager.Inst.clsSaveLoadManager.clsSaveData.dtDailyReward);
            }
            else
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtTimeReward = DateTime.Now;
                GameManager.Inst.clsTimeReward.InitMe(GameManager.Inst.clsSaveLoadManager.clsSaveData.dtTimeReward);
            }
            GameManager.Inst.clsSaveLoadManager.Save();
            
            // Stops the ad polling started in InitMe, then leaves only the home button visible.
            CancelInvoke();
            objBtnTake.SetActive(false);
            btnTake3.gameObject.SetActive(false);
            objBtnRed.SetActive(false);
            objBtnBlack.SetActive(false);
            objBtnHome.SetActive(true);
        }

        public void OnTake()
        {
            DoTake(nTomatoCnt);
        }

        public void OnStart(bool isred)
        {
            // No spin without a stake, for example after a loss or a payout.
            if (nTomatoCnt == 0)
            {
                return;
            }

            // A second tap while the lights run skips the animation: the outcome is settled at
            // once from the already drawn nIdx, and on a win a new spin starts with the newly
            // chosen colour.
            if (bisRun)
            {
                StopAllCoroutines();
                CheckIfWin((iswin) =>
                {
                    if (iswin)
                    {
                        GameWin();
                        bIsRed = isred;
                        nIdx = UnityEngine.Random.Range(0, lstLights.Count);
                        StartCoroutine(LightsRun());
                    }
                    else
                    {
                        GameLose();
                    }
                });
            }
            else
            {
                bIsRed = isred;
                nIdx = UnityEngine.Random.Range(0, lstLights.Count);
                objBtnRed.SetActive(true);
                objBtnBlack.SetActive(true);
                objBtnHome.SetActive(false);
                StartCoroutine(LightsRun());
            }

        }

        public void OnHideMe()
        {
            // The panel only closes once the stake is gone, so an unclaimed reward keeps it open.
            if (nTomatoCnt == 0)
            {
                StopSpin();
                gameObject.SetActive(false);
                CancelInvoke();
            }
        }

        void StopSpin()
        {
            StopAllCoroutines();
            bisRun = false;
            // Remembers where this spin stopped, so the next LightsRun starts from here.
            nLastIdx = nIdx;
            TurnOnLight(nIdx);
        }

        void TurnOnLight(int idx, bool snd = false)
        {
            // Exactly one light, idx, gets the lit colour; an idx outside the list leaves every
            // light unlit.
            for (int i = 0; i < lstLights.Count; i++)
            {
                if (i == idx)
                {
                    lstLights[i].color = lstColor[1];
                }
                else
                {
                    lstLights[i].color = lstColor[0];
                }
            }

            if (snd)
            {
                GameManager.Inst.PlaySnd(22);
            }
        }

        void GameLose()
        {
            // A loss ends the combo and forfeits the stake, and the timestamp of the button that
            // opened the panel is reset and saved as after a payout.
            nCombo = 0;
            if (bBig)
            {
                SDKMgr.Inst.BigRedAndBlackLose();
            }
            else
            {
                SDKMgr.Inst.SmallRedAndBlackLose();
            }

            nTomatoCnt = 0;
            GameManager.Inst.PlaySnd(25);
            if (bBig)
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtDailyReward = DateTime.Now;
            }
            else
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dtTimeReward = DateTime.Now;
            }
            GameManager.Inst.clsSaveLoadManager.Save();
            clsTxtTomato.SetNumber(nTomatoCnt);
            CancelInvoke();
            objBtnTake.SetActive(false);
            btnTake3.gameObject.SetActive(false);
            objBtnRed.SetActive(false);
            objBtnBlack.SetActive(false);
            objBtnHome.SetActive(true);
        }

        void GameWin()
        {
            nCombo++;
            GameManager.Inst.PlaySnd(23);
            aniTomato.SetTrigger("OnTouch");
            // Doubles the stake: 50 becomes 100 after one win and 200 after two.
            nTomatoCnt *= 2;
            clsTxtTomato.SetNumber(nTomatoCnt);
            // Stops the repeating ad check, so btnTake3 keeps whatever enabled state it last had.
            CancelInvoke();
            objBtnTake.SetActive(true);
            btnTake3.gameObject.SetActive(true);
            objBtnRed.SetActive(true);
            objBtnBlack.SetActive(true);
            objBtnHome.SetActive(false);
        }

        IEnumerator LightsRun()
        {
            bisRun = true;
            // Phase one steps from the last stopping light forward to the target at 0.05 s per
            // light, and breaks at once when they are the same light.
            for (int i = 0; i < lstLights.Count; i++)
            {
                var idx = (nLastIdx + i) % lstLights.Count;
                TurnOnLight(idx, true);
                if (idx == nIdx)
                {
                    break;
                }

                yield return new WaitForSeconds(0.05f);
            }

            // Phase two runs three full laps starting at the target at 0.03 s per step; with 10
            // lights that is 30 steps, about 0.9 s.
            for (int i = 0; i < lstLights.Count * 3; i++)
            {
                var idx = (nIdx + i) % lstLights.Count;
                TurnOnLight(idx, true);
                yield return new WaitForSeconds(0.03f);
            }

            // Phase three runs one last lap with a growing delay of 0.03 s, then 0.06 s and so on;
            // with 10 lights the last step waits 0.30 s, so the wheel slows down.
            for (int i = 0; i < lstLights.Count; i++)
            {
                var idx = (nIdx + i) % lstLights.Count;
                TurnOnLight(idx, true);

                yield return new WaitForSeconds(0.03f + 0.03f * i);
            }

            bisRun = false;
            CheckIfWin((iswin) =>
            {
                if (iswin)
                {
                    GameWin();
                }
                else
                {
                    GameLose();
                }
            });
        }

        /// <summary>
        /// Decides the outcome from nIdx alone: red wins on the upper half of the lights and black
        /// on the lower half, so with 10 lights red wins on 5 to 9 and black on 0 to 4. StopSpin
        /// runs first so the wheel is settled before the callback changes the stake.
        /// </summary>
        void CheckIfWin(Action<bool> cb)
        {
            StopSpin();
            if (bIsRed)
            {
                if (nIdx >= lstLights.Count / 2)
                {
                    cb(true);
                    return;
                }
                else
                {
                    cb(false);
                    return;
                }
            }
            else
            {
                if (nIdx < lstLights.Count / 2)
                {
                    cb(true);
                    return;
                }
                else
                {
                    cb(false);
                    return;
                }
            }
        }

        void CheckAdsEnable()
        {
            if (SDKMgr.Inst.IsRewardVideoFilled())
            {
                SetTake3(true);
            }
            else
            {
                SetTake3(false);
            }
        }

        void SetTake3(bool enable)
        {
            btnTake3.interactable = enable;
            if (enable)
            {
                imgTake3Bk.color = cTake3;
                txtTake3.color = Color.white;
                objTake3Wait.SetActive(false);
            }
            else
            {
                imgTake3Bk.color = Color.gray;
                txtTake3.color = Color.gray;
                objTake3Wait.SetActive(true);
            }
        }

        public void OnTake3Click()
        {
            // The reward is paid only when the video reports success; DoTake3 then runs by name
            // 0.3 s after the callback.
            SDKMgr.Inst.ShowVideoFromTimeReward((ret)=>
            {
                if (ret)
                {
                    Invoke("DoTake3",0.3f);
                }
            });
        }

        void DoTake3()
        {
            // Reads nTomatoCnt at call time and pays three times it, so a stake of 100 pays 300.
            DoTake(nTomatoCnt * 3);
        }
    }
}
