/*
 * Runs the in-game HUD. When shown, it reads the saved hand flag and activates either the left or
 * the right HP bar and knife display, and caches that pair so later HP and knife calls reach the
 * visible one. Callers set and subtract HP through it, and the knife display is set from the same
 * values. A continue panel hides the knife hit area and starts a 9-second timer that leaves the
 * game if no button is pressed; every way out hides the panel, restores the hit area and cancels
 * pending invokes. It also spawns floating score popups at a hit point and offers a rewarded video
 * that refills hearts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIGame : AniUI
    {
        public RectTransform rctHandDir;

        public GameObject objHP_L;
        public GameObject objHP_R;

        public GameObject objKnives_L;
        public GameObject objKnives_R;

        public PlayerHeart clsPlayerHeart;

        public HPProgress clsHPProgressLeft;

        public HPProgress clsHPProgressRight;

        /// <summary>
        /// Set by OnAniIn to the left or right bar. SetHPVal, SubHPVal, GetHP and UpdatePlayerKnife
        /// all read it, so they need the UI to have been shown at least once.
        /// </summary>
        private HPProgress clsHPProgress;

        public PlayerKnives clsPlayerKnivesLeft;

        public PlayerKnives clsPlayerKnivesRight;

        /// <summary>
        /// The knife display chosen together with clsHPProgress, so both sit on the same side.
        /// </summary>
        private PlayerKnives clsPlayerKnives;

        public GameObject objKnifeHitArea;

        public GameObject objUIContinue;

        public SpinPortal clsSpinPortal;

        public Transform transScoreSpawner;

        public GameObject preFlyScore;

        public Canvas clsCanvas;

        public GameObject btnAds;

        protected override void OnAniIn(System.Action cb)
        {
            objUIContinue.SetActive(false);
            objKnifeHitArea.SetActive(true);
            btnAds.SetActive(false);

            // A true flag selects the left pair and false selects the right. The objects and the
            // cached references switch together, so the display that is updated is always the one
            // that is visible.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.bRightHandOn)
            {
                objHP_L.SetActive(true);
                objHP_R.SetActive(false);

                objKnives_L.SetActive(true);
                objKnives_R.SetActive(false);

                clsHPProgress = clsHPProgressLeft;
                clsPlayerKnives = clsPlayerKnivesLeft;
            }
            else
            {
                objHP_R.SetActive(true);
                objHP_L.SetActive(false);

                objKnives_R.SetActive(true);
                objKnives_L.SetActive(false);

                clsHPProgress = clsHPProgressRight;
                clsPlayerKnives = clsPlayerKnivesRight;
            }
            clsSpinPortal.HideMe();
            base.OnAniIn(cb);
        }

        protected override void OnAniOut(System.Action cb)
        {
            objUIContinue.SetActive(false);
            GameManager.Inst.ClearKnife();
            base.OnAniOut(cb);
        }

        public void SetHeart(int cv, int mv)
        {
            // The button turns on only when hearts are partly spent and a reward video is loaded.
            // For example, cv=2, mv=3 with a video ready shows it, while cv=0 or cv=3 leaves it
            // unchanged. Nothing here hides it; OnAdsHeartFull and the next OnAniIn do.
            if(cv > 0 && cv < mv && SDKMgr.Inst.IsRewardVideoFilled())
            {
                btnAds.SetActive(true);
            }

            clsPlayerHeart.SetHeart(cv, mv);
        }

        public void SetHPVal(int c, int t, bool smooth = false)
        {
            clsHPProgress.SetVal(c, t, smooth);
            // HP and the knife count take the same values, so the knife display mirrors HP.
            clsPlayerKnives.SetVal(c, t, smooth);
        }

        public bool SubHPVal(int n)
        {
            // The result is whatever bool the bar's SubVal returns, called with false as its
            // second argument.
            return clsHPProgress.SubVal(n, false);
        }

        public int GetHP()
        {
            return clsHPProgress.GetHP();
        }

        public void SubPlayerKnife(int n)
        {
            clsPlayerKnives.SubVal(n);
        }

        public void UpdatePlayerKnife()
        {
            // Resyncs the knife display to the bar's current HP, for example after knives were
            // subtracted separately.
            clsPlayerKnives.SetCurVal(clsHPProgress.GetHP());
        }

        public void BackToMainUI()
        {
            objUIContinue.SetActive(false);
            objKnifeHitArea.SetActive(true);

            // This removes the pending ContinueCountEnd, so the 9-second timer cannot also fire
            // after the player has left.
            CancelInvoke();

            GameManager.Inst.clsUIManager.OnShowUIMain();
        }

        public void RestartGame()
        {
            objUIContinue.SetActive(false);
            objKnifeHitArea.SetActive(true);

            CancelInvoke();

            GameManager.Inst.clsUIManager.OnRestartGame();
        }


        public void GameContinue()
        {
            objUIContinue.SetActive(false);
            objKnifeHitArea.SetActive(true);

            // This cancels the countdown before the ad flow starts, so the game cannot be left
            // while the video plays.
            CancelInvoke();

            GameManager.Inst.ViewAdsForGameContinue();
        }

        public void ShowGameContinue()
        {
            objUIContinue.SetActive(true);
            objKnifeHitArea.SetActive(false);

            // If no button is pressed within 9 seconds, ContinueCountEnd closes the panel and
            // leaves the game.
            Invoke("ContinueCountEnd", 9.0f);

            GameManager.Inst.PlaySnd(objUIContinue.transform, 37, 10, 1, 0);
        }

        public void ContinueCountEnd()
        {
            objUIContinue.SetActive(false);
            objKnifeHitArea.SetActive(true);

            CancelInvoke();

            // This is the timeout path; it ends the same way as BackToMainUI but routes through
            // GameManager.
            GameManager.Inst.LeaveGameFromUIContinue();
        }

        /// <summary>
        /// 飘出-1-2-3
        /// </summary>
        public void FlyScore(int cnt, Vector3 hitpos, Vector3 uitxtpos)
        {
            GameObject go = GameObject.Instantiate(preFlyScore, transScoreSpawner);

            Vector2 mo;
            // The world hit point is converted to screen space by the main camera, then into
            // canvas-local coordinates through the canvas camera, so the popup appears over the
            // hit.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(clsCanvas.transform as RectTransform, Camera.main.WorldToScreenPoint(hitpos), clsCanvas.worldCamera, out mo);

            RectTransform rctgo = go.transform as RectTransform;
            rctgo.anchoredPosition = mo;

            FlyScore fly = go.GetComponent<FlyScore>();
            // The target is moved 50 units left on x. Vector3 is a struct, so the caller's value
            // is not changed.
            uitxtpos.x -= 50;
            fly.InitMe(cnt, uitxtpos);
        }

        public void OnAdsHeartFull()
        {
            SDKMgr.Inst.ShowVideoHeartFullFromGaming((bool s) =>
            {
                // On failure nothing changes and the ads button stays visible for another try.
                if (s)
                {
                    btnAds.SetActive(false);
                    GameManager.Inst.FullHeart();
                    SDKMgr.Inst.GamingAdsFullHeart();
                }
            });
        }
    }
}
