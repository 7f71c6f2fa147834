/*
 * Plays the challenge victory screen: enter animation, 80 burst particles and sounds, boss head
 * and name, a Next button shown only when another challenge boss exists, and all five stars filled
 * one after another. Leaving hides the particles and both groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIChallengesVictory : AniUI
    {
        public UIGroup clsTopBar;
        public UIGroup clsBottom;

        public Image imgBossHead;
        public Text txtBossName;
        public Button btnNext;
        public ParticleSystem parPieces;

        public List<Animator> lstAniStarFilleds;
        public List<AudioClip> lstStarAudios;
        int starIdx;

        Animator aniChallengeVictory;

        public GameObject objKnivesTag;

        /// <summary>
        /// Caches the Animator on this object for the enter trigger in OnAniIn.
        /// </summary>
        private void Awake()
        {
            aniChallengeVictory = GetComponent<Animator>();
        }

        protected override void OnAniIn(Action cb)
        {
            UpdateKnivesTag();

            GameManager.Inst.PlaySnd(10);
            clsTopBar.OnGroupShow();
            clsBottom.OnGroupShow();
            aniChallengeVictory.SetTrigger("OnEnter");
            parPieces.gameObject.SetActive(true);
            parPieces.Emit(80);
            GameManager.Inst.PlaySnd(15);
            GameManager.Inst.PlaySnd(16);

            if (GameManager.Inst.HaveNextChallengeBoss()) btnNext.gameObject.SetActive(true);
            else btnNext.gameObject.SetActive(false);

            int bossid = GameManager.Inst.nBossID;
            imgBossHead.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(bossid);
            txtBossName.text = "Boss " + GameManager.Inst.clsDBTabs.GetBossName(bossid);

            // Five stars at 1.3 s to 3.3 s, 0.5 s apart, starting after the enter effects.
            // CancelInvoke drops fills left from an earlier showing so stars are not triggered
            // twice.
            starIdx = 0;
            CancelInvoke();
            for (int i = 0; i < 5; i++)
            {
                Invoke("DoStarFilling", 1.3f + i * 0.5f);
            }

            base.OnAniIn(cb);
        }

        protected override void OnAniOut(Action cb)
        {
            parPieces.gameObject.SetActive(false);
            clsTopBar.OnGroupHide();
            clsBottom.OnGroupHide();
            base.OnAniOut(cb);
        }

        private void DoStarFilling()
        {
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
