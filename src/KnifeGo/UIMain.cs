/*
 * Runs the main menu. When shown, it staggers group animations and sounds, hides the VIP parts,
 * initialises IAP, schedules the skip button after 1 s, and polls ad availability every 0.1 s to
 * keep the ads button animator in step. Button handlers share the bAction lock: the first press
 * sets it and schedules ClearActionFlag for 2 s later. Each menu button also plays the hide
 * animation, cancels any pending navigation and schedules its own after 0.75 s, so double taps and
 * rival presses inside that window are dropped. The skip button resumes a saved classic run, paid
 * with apples or, when the price is 0, by watching a rewarded video.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIMain : AniUI
    {
        public UIGroup clsLogo;

        public UIGroup clsBtnChallenges;

        public UIGroup clsBtnPlay;

        public UIGroup clsBtnVip;

        public UIGroup clsBottomBtns;

        public UIGroup clsKnife;

        public UIGroup clsStageAndScore;

        public UIVIP clsUIVIP;

        public UIGroup clsVIPCorner;

        public Text txtStageNScore;

        public GameObject objKnivesTag;

        public UIBtnSkip clsBtnSkip;

        public Animator aniBtnAds;

        public GameObject objBell;

        /// <summary>
        /// True from the first accepted press until ClearActionFlag runs, which happens 2 s later
        /// or in OnAniOut and HideMeDirect.
        /// </summary>
        private bool bAction = false;

        protected override void OnAniIn(System.Action cb)
        {
            bAction = false;

            // Puts the ads button back in its disabled state before polling starts again.
            if (aniBtnAds.isActiveAndEnabled)
            {
                aniBtnAds.SetTrigger("OnDisable");
            }

            clsBtnSkip.HideMeDirect();

            UpdateKnivesTag();

            // Shows the saved stage and score, not the best values.
            txtStageNScore.text = "STAGE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage + " - SCORE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nScore;

            GameManager.Inst.PlaySndDelay(7, 0.1f);

            clsKnife.OnGroupShow(0.0f);
            // Delays of 0.0, 0.3, 0.6 and 1.0 s stagger the groups so they appear in sequence.
            clsStageAndScore.OnGroupShow(0.3f);

            clsLogo.OnGroupShow(0.6f);

            GameManager.Inst.PlaySndDelay(20, 0.6f);

            clsBtnChallenges.OnGroupShow(0.6f);
            clsBtnPlay.OnGroupShow(0.6f);

            clsVIPCorner.OnGroupHide();
            clsBtnVip.OnGroupHide();


            SDKMgr.Inst.clsIAPMgr.InitMe();
            clsBtnVip.OnGroupHide();

            clsBottomBtns.OnGroupShow(1.0f);

            Invoke("ShowSkipBtn", 1.0f);

            // Polls from time 0 every 0.1 s until DoAniOut or HideMeDirect cancels it.
            InvokeRepeating("CheckAdsEnable", 0.0f, 0.1f);

            base.OnAniIn(cb);
        }

        private void DoAniOut()
        {
            // Only the polling is cancelled here; the scheduled navigation and ClearActionFlag
            // still fire.
            CancelInvoke("CheckAdsEnable");

            clsKnife.OnGroupHide(0.0f);
            clsStageAndScore.OnGroupHide(0.0f);

            clsLogo.OnGroupHide(0.0f);

            clsBtnChallenges.OnGroupHide(0.0f);
            clsBtnPlay.OnGroupHide(0.0f);
            clsBtnVip.OnGroupHide(0.0f);
            clsBottomBtns.OnGroupHide(0.0f);

            clsBtnSkip.HideMe();
        }

        protected override void OnAniOut(System.Action cb)
        {
            ClearActionFlag();
            base.OnAniOut(cb);
        }

        public void ShowBtnVIP()
        {
            // Only acts while the menu is active, so the VIP button and corner cannot be shown or
            // hidden on a closed menu.
            if(gameObject.activeSelf)
            {
                clsBtnVip.OnGroupShow();
            }
        }

        public void HideBtnVIP()
        {
            if(gameObject.activeSelf)
            {
                clsBtnVip.OnGroupHide();
            }
        }

        public void ShowVipCorner()
        {
            if (gameObject.activeSelf)
            {
                clsVIPCorner.OnGroupShow();
            }
        }

        public void HideVipCorner()
        {
            if (gameObject.activeSelf)
            {
                clsVIPCorner.OnGroupHide();
            }
        }

        #region BtnEvents

        public void OnBtnPlay()
        {
            // A press while locked is ignored. The lock is released 2 s later, and rescheduling
            // ClearActionFlag first keeps only one release pending.
            if (bAction){ return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            GameManager.Inst.PlaySnd(11);
            DoAniOut();
            // Every pending navigation is cancelled before this one is scheduled, so only one
            // screen change happens. It comes 0.75 s later, after DoAniOut's hide animation has
            // started.
            CancelInvoke("DoPlay");
            CancelInvoke("DoChallenges");
            CancelInvoke("DoShop");
            CancelInvoke("DoConfig");
            CancelInvoke("DoLeaderloard");
            CancelInvoke("DoSkip");
            Invoke("DoPlay", 0.75f);
        }

        public void OnBtnChallenges()
        {
            // Same lock and scheduling as OnBtnPlay; only the target screen differs.
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            GameManager.Inst.PlaySnd(11);
            DoAniOut();
            CancelInvoke("DoPlay");
            CancelInvoke("DoChallenges");
            CancelInvoke("DoShop");
            CancelInvoke("DoConfig");
            CancelInvoke("DoLeaderloard");
            CancelInvoke("DoSkip");
            Invoke("DoChallenges", 0.75f);
        }

        public void OnBtnShop()
        {
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            GameManager.Inst.PlaySnd(11);
            DoAniOut();
            CancelInvoke("DoPlay");
            CancelInvoke("DoChallenges");
            CancelInvoke("DoShop");
            CancelInvoke("DoConfig");
            CancelInvoke("DoLeaderloard");
            CancelInvoke("DoSkip");
            Invoke("DoShop", 0.75f);
        }

        public void OnBtnConfig()
        {
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            GameManager.Inst.PlaySnd(11);
            DoAniOut();
            CancelInvoke("DoPlay");
            CancelInvoke("DoChallenges");
            CancelInvoke("DoShop");
            CancelInvoke("DoConfig");
            CancelInvoke("DoLeaderloard");
            CancelInvoke("DoSkip");
            Invoke("DoConfig", 0.75f);
        }

        public void OnBtnLeaderboard()
        {
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            GameManager.Inst.PlaySnd(11);

            DoAniOut();
            CancelInvoke("DoPlay");
            CancelInvoke("DoChallenges");
            CancelInvoke("DoShop");
            CancelInvoke("DoConfig");
            CancelInvoke("DoLeaderloard");
            CancelInvoke("DoSkip");
            Invoke("DoLeaderloard", 0.75f);
        }

        #endregion

        private void DoPlay()
        {
            // Classic play starts at stage 1 against a randomly chosen boss.
            int bossid = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(false);

            GameManager.Inst.clsUIManager.OnShowUIGame(bossid, 1);
        }

        private void DoChallenges()
        {
            GameManager.Inst.clsUIManager.OnShowUIChallengesSel();
        }


        private void DoShop()
        {
            GameManager.Inst.clsUIManager.OnShowUIShop();
        }

        private void DoConfig()
        {
            GameManager.Inst.clsUIManager.OnShowUIConfig();
        }

        private void DoLeaderloard()
        {
            GameManager.Inst.clsUIManager.OnShowUILeaderboard();
        }

        private void UpdateKnivesTag()
        {
            objKnivesTag.SetActive(GameManager.Inst.BtnKnivesTagShow());
        }

        private void ShowSkipBtn()
        {
            // ClassicSkipData is comma-separated: skip count, date, boss id, stage. int.Parse
            // throws on a malformed number, while TryParse leaves dt at its default when the date
            // does not parse.
            if (null != GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc && GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("ClassicSkipData"))
            {
                string[] splitStr = GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"].Split(',');

                int skipcnt = int.Parse(splitStr[0]);
                System.DateTime.TryParse(splitStr[1], out System.DateTime dt);

                int bossid = int.Parse(splitStr[2]);
                int stage = int.Parse(splitStr[3]);

                // The comparison is strict, so a stage equal to nClassicSkipMinStage shows no skip
                // button.
                if (stage > GameManager.Inst.nClassicSkipMinStage)
                {
                    clsBtnSkip.ShowMe(skipcnt, dt, bossid, stage);
                }
            }
        }

        public void OnSkipBtnClick()
        {
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            // Apples are checked against GetPrice before the callback supplies the price. A price
            // of 0 passes with any apple count and leads to the video path.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple >= clsBtnSkip.GetPrice())
            {
                clsBtnSkip.GetSkipData((int bossid, int stage, int price) => {
                    clsBtnSkip.HideMeDirect();

                    // A price of 0 means the skip is paid by a video. Success waits 0.5 s and then
                    // proceeds; failure shows the skip button again.
                    if (0 == price)
                    {
                        SDKMgr.Inst.WarmholeClick();
                        SDKMgr.Inst.ShowVideoWormHoleFromMainUI((bool ret) =>
                        {
                            if (ret)
                            {
                                StopAllCoroutines();
                                StartCoroutine(SkipAfterAds(0.5f, bossid, stage));
                            }
                            else
                            {
                                clsBtnSkip.ShowMe();
                            }
                        });
                    }
                    else
                    {
                        clsBtnSkip.UpdateByClickSkipBtn();

                        GameManager.Inst.PlaySnd(11);
                        DoAniOut();

                        // The price is deducted before the skip animation, and the game opens at
                        // the saved boss and stage only once SkipIn completes.
                        GameManager.Inst.AddApple(-price, false);

                        SDKMgr.Inst.WarmholeClick();
                        clsBtnSkip.SkipIn(() => {
                            GameManager.Inst.clsUIManager.OnShowUIGame(bossid, stage);
                        });
                    }
                });
            }
            else
            {
                // With too few apples, a sound plays and the coins shake; the lock still holds for
                // 2 s.
                GameManager.Inst.PlaySnd(39);
                GameManager.Inst.ShakeCoins();
            }
        }

        private IEnumerator SkipAfterAds(float t, int bossid, int stage)
        {
            // Counts scaled Time.deltaTime, so the 0.5 s wait follows game time.
            float dt = 0;
            while (dt < t)
            {
                dt += Time.deltaTime;
                yield return null;
            }

            clsBtnSkip.UpdateByClickSkipBtn();

            GameManager.Inst.PlaySnd(11);
            DoAniOut();

            clsBtnSkip.SkipIn(() => {
                GameManager.Inst.clsUIManager.OnShowUIGame(bossid, stage);
            });
        }

        private void CheckAdsEnable()
        {
            // A trigger is sent only when the animator is not already in the matching state, so
            // polling every 0.1 s does not keep firing transitions.
            if (SDKMgr.Inst.IsRewardVideoFilled())
            {
                if (!aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds_Enable"))
                {
                    aniBtnAds.SetTrigger("OnEnable");
                }
            }
            else
            {
                if (!aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds"))
                {
                    aniBtnAds.SetTrigger("OnDisable");
                }
            }
        }

        public void OnAdsBtnClick(int coins)
        {
            // Clicks count only in the enabled state, and the lock is checked only then. The
            // button is disabled at once, before the video request.
            if (aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds_Enable"))
            {
                if (bAction) { return; }
                bAction = true;
                CancelInvoke("ClearActionFlag");
                Invoke("ClearActionFlag", 2.0f);

                aniBtnAds.SetTrigger("OnDisable");

                SDKMgr.Inst.ShowVideoForCoinsFromMainUI(coins);
            }
        }

        public void HideMeDirect()
        {
            // Unlike DoAniOut, this releases the lock, cancels every invoke (including scheduled
            // navigation and polling) and leaves the VIP button as it is.
            ClearActionFlag();

            GameManager.Inst.PlaySnd(11);

            clsKnife.OnGroupHide(0.0f);
            clsStageAndScore.OnGroupHide(0.0f);

            clsLogo.OnGroupHide(0.0f);

            clsBtnChallenges.OnGroupHide(0.0f);
            clsBtnPlay.OnGroupHide(0.0f);
            clsBottomBtns.OnGroupHide(0.0f);

            clsBtnSkip.HideMeDirect();

            CancelInvoke();
        }

        public void OnVibrate()
        {
        }

        public void ShowUIVIP()
        {
            // Shares the menu lock, so opening VIP blocks other buttons for 2 s.
            if (bAction) { return; }
            bAction = true;
            CancelInvoke("ClearActionFlag");
            Invoke("ClearActionFlag", 2.0f);

            clsUIVIP.ShowMe();
        }

        private void ClearActionFlag()
        {
            // The only place the lock is released; it is reached through Invoke or direct calls.
            bAction = false;
        }
    }
}
