/*
 * Runs the leaderboard screen. When shown, it shows the Google Play buttons and hides the Game
 * Center ones. If clsMyGooglePlayGames is already authenticated, it uploads scores after 0.3 s;
 * otherwise it starts authentication, which uploads on success only if the screen is still active.
 * Uploads replace out-of-range saved values before sending and open the leaderboard on success.
 * PostScoreOnLeaderBoard is a separate path through Unity's Social API: it authenticates first
 * when needed and shows or hides three per-board buttons by the result. txtMsgOut shows the
 * current status.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UILeaderboard : AniUI
    {
        public UIGroup clsTopBar;
        public UIGroup clsBottom;

        public GameObject objGooglePlayBtns;

        public GameObject objBtnUpdateScore;


        public GameObject objGameCenterBtns;

        public GameObject objBtnHighScore;

        public GameObject objBtnMaxStage;

        public GameObject objBtnBossChallenge;

        public MyGooglePlayGames clsMyGooglePlayGames;

        public Text txtMsgOut;


        /// <summary>
        /// When already signed in, the score is reported straight away. Otherwise a sign-in comes
        /// first: success shows the three board buttons and then reports, and failure hides them. A
        /// failed report only means the leaderboard is not opened.
        /// </summary>
        public void PostScoreOnLeaderBoard(int myScore, string leaderboardID)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(myScore, leaderboardID, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Successfully uploaded");
                        OnShowLeaderboard();
                    }
                });
            }
            else
            {
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        objBtnHighScore.SetActive(true);
                        objBtnMaxStage.SetActive(true);
                        objBtnBossChallenge.SetActive(true);

                        Social.ReportScore(myScore, leaderboardID, (bool successful) =>
                        {
                            if (successful)
                            {
                                OnShowLeaderboard();
                            }
                        });
                    }
                    else
                    {
                        Debug.Log("unsuccessful");

                        objBtnHighScore.SetActive(false);
                        objBtnMaxStage.SetActive(false);
                        objBtnBossChallenge.SetActive(false);
                    }
                });
            }
        }

        protected override void OnAniIn(System.Action cb)
        {
            GameManager.Inst.PlaySnd(10);

            clsTopBar.OnGroupShow(0.0f);
            clsBottom.OnGroupShow(0.0f);
            base.OnAniIn(cb);

            objGooglePlayBtns.SetActive(true);
            objGameCenterBtns.SetActive(false);

            // The Google Play wrapper's state decides the path here, not Social.localUser.
            if(clsMyGooglePlayGames.Authenticated)
            {
                objBtnUpdateScore.SetActive(true);
                // Deferred 0.3 s through Invoke rather than uploaded during the show call.
                Invoke("OnUpdateScore", 0.3f);
            }
            else
            {
                objBtnUpdateScore.SetActive(false);
                OnAuthenticate();
            }
        }

        protected override void OnAniOut(System.Action cb)
        {
            clsTopBar.OnGroupHide(0.0f);
            clsBottom.OnGroupHide(0.0f);
            base.OnAniOut(cb);
        }

        public void OnAuthenticate()
        {
            SDKMgr.Inst.OpenLeaderboard();
            txtMsgOut.text = "Authenticating Google play game service ...";
            clsMyGooglePlayGames.Authenticate((bool b, string s) =>
            {
                txtMsgOut.text = s;
                if (b)
                {
                    objBtnUpdateScore.SetActive(true);
                    // The callback may arrive after the screen has closed. The update button is
                    // enabled either way, but the upload only starts while this object is active.
                    if (gameObject.activeSelf)
                    {
                        OnUpdateScore();
                    }
                }
            });
        }

        public void OnUpdateScore()
        {
            int hs = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxScore;
            // Saved values above their cap are replaced before upload. A score over 500000 becomes
            // 0, a stage over 300 becomes 1, and a boss value over 45 becomes 11. For example,
            // 600000 is sent as 0, while exactly 500000 is sent unchanged.
            hs = (hs > 500000) ? 0 : hs;

            int maxstage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxStage;
            maxstage = (maxstage > 300) ? 1 : maxstage;

            int challengebossval = GameManager.Inst.clsSaveLoadManager.GetChallengeBossVal();
            challengebossval = (challengebossval > 45) ? 11 : challengebossval;

            clsMyGooglePlayGames.AddScoreToLeaderboard(hs, maxstage, challengebossval, (bool b) =>
            {
                if (b)
                {
                    txtMsgOut.text = "Your score in leaderboard has updated.";
                    OnShowLeaderboard();
                }
                else
                {
                    // A failed upload is treated as missing authentication: the update button is
                    // hidden until the next successful sign-in.
                    objBtnUpdateScore.SetActive(false);
                    txtMsgOut.text = "Your need Authenticate GPGs at first.";
                }
            });
        }

        public void OnUpdateHighScore()
        {
            // Uses the same cap as OnUpdateScore but sends to the single board named by the ID
            // string.
            int hs = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxScore;
            hs = (hs > 500000) ? 0 : hs;
            PostScoreOnLeaderBoard(hs, "HighScore");
        }

        public void OnUpdateMaxStage()
        {
            int maxstage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxStage;
            maxstage = (maxstage > 300) ? 1 : maxstage;
            PostScoreOnLeaderBoard(maxstage, "MaxStage");
        }

        public void OnUpdateBossChallenge()
        {
            int challengebossval = GameManager.Inst.clsSaveLoadManager.GetChallengeBossVal();
            challengebossval = (challengebossval > 45) ? 11 : challengebossval;
            PostScoreOnLeaderBoard(challengebossval, "BossChallenge");
        }

        /// <summary>
        /// Reached only after a successful upload or report.
        /// </summary>
        private void OnShowLeaderboard()
        {
            txtMsgOut.text = "Show leaderboard.";
            SDKMgr.Inst.OpenLeaderboardsuccess();
            clsMyGooglePlayGames.ShowLeaderboard();
        }
    }
}
