/*
 * Fills the challenge-lost screen: boss head and name, a "beat n% player" figure derived from the
 * saved stage, and star animations scheduled one per stage before the current one. On leaving, it
 * hides its groups and requests the lose interstitial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIChallengesLost : AniUI
    {
        public UIGroup clsTopBar;
        public UIGroup clsBottom;

        public Image imgBossHead;
        public Text txtBossName;
        public Text txtTitle;

        public List<Animator> lstAniStarFilleds;
        public List<AudioClip> lstStarAudios;
        int starIdx;

        public GameObject objKnivesTag;

        protected override void OnAniIn(Action cb)
        {
            UpdateKnivesTag();

            GameManager.Inst.PlaySnd(10);
            clsTopBar.OnGroupShow();
            clsBottom.OnGroupShow();

            lstAniStarFilleds.ForEach((item) =>
            {
                item.SetTrigger("OnEmpty");
            });

            int bossid = GameManager.Inst.nBossID;
            imgBossHead.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(bossid);
            txtBossName.text = "Boss " + GameManager.Inst.clsDBTabs.GetBossName(bossid);

            // The percentage is stage × 5 with a random offset from −3 to 2 (the upper bound of
            // the int Random.Range is exclusive), clamped to 1..99. Example: stage 4 gives 17 to
            // 22. Stage 1 always gives 0.
            int nBeatPercent = GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage;
            if (nBeatPercent == 1) nBeatPercent = 0; // 第一次就被擊敗，有機率是0
            else
            {
                nBeatPercent = nBeatPercent * 5 + UnityEngine.Random.Range(-3, 3); // 因為人體是最後一關，所以x5%比較符合，只有一台設備所以不用考慮Count等問題
                if (nBeatPercent < 1) nBeatPercent = 1;
                if (nBeatPercent > 99) nBeatPercent = 99;
            }
            txtTitle.text = "BEAT " + nBeatPercent.ToString() + "% PLAYER"; // 打敗了n%的人

            starIdx = 0;
            CancelInvoke();
            // Stage n schedules n − 1 stars at 0.3 s, 0.8 s and so on. CancelInvoke drops stars
            // still pending from an earlier showing.
            for (int i = 0; i < GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage - 1; i++)
            {
                Invoke("DoStarFilling", 0.3f + i * 0.5f);
            }

            base.OnAniIn(cb);
        }

        protected override void OnAniOut(Action cb)
        {
            clsTopBar.OnGroupHide();
            clsBottom.OnGroupHide();
            SDKMgr.Inst.ShowInterstitial_GameLose();
            base.OnAniOut(cb);
        }

        private void DoStarFilling()
        {
            // The index wraps modulo 5, so a sixth scheduled fill would retrigger the first star.
            starIdx %= 5;
            lstAniStarFilleds[starIdx].SetTrigger("OnFilling");
            GameManager.Inst.PlaySnd(lstStarAudios[starIdx]);
            starIdx++;
        }

        private void UpdateKnivesTag()
        {
            objKnivesTag.SetActive(GameManager.Inst.BtnKnivesTagShow());
        }
    }
}
