/*
 * Leaderboard screen. If the player is already authenticated on entry, it submits the saved best
 * results 0.3 s later. Otherwise it starts authentication first and submits once that succeeds,
 * provided the screen is still active. A successful submission opens the leaderboard. txtMsgOut
 * shows the status text from each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboard : AniUI
{
    public UIGroup clsTopBar;
    public UIGroup clsBottom;
    public GameObject objBtnAuthenticate, objBtnUpdateScore;

    public MyGooglePlayGames clsMyGooglePlayGames;

    public Text txtMsgOut;

    protected override void OnAniIn(System.Action cb)
    {
        GameManager.Inst.PlaySnd(10);

        clsTopBar.OnGroupShow();
        clsBottom.OnGroupShow();
        base.OnAniIn(cb);

        // 使用GPGS进行验证
        if (clsMyGooglePlayGames.Authenticated)
        {
            objBtnUpdateScore.SetActive(true);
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
        clsTopBar.OnGroupHide();
        clsBottom.OnGroupHide();
        base.OnAniOut(cb);
    }

    public void OnAuthenticate()
    {
        txtMsgOut.text = "Authenticating Google play game service ...";
        SDKMgr.Inst.OpenLeaderboard();
        clsMyGooglePlayGames.Authenticate((bool b, string s) => {
            txtMsgOut.text = s;
            if(b)
            {
                objBtnUpdateScore.SetActive(true);
                // The authentication callback may arrive after the screen has closed, so the score
                // is submitted only while this object is still active.
                if (gameObject.activeSelf)
                {
                    OnUpdateScore();
                }
            }
        });
    }

    public void OnUpdateScore()
    {
        int nScore = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxScore;
        int nStage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nMaxStage;
        int nCBosss = GameManager.Inst.clsSaveLoadManager.GetChallengeBossVal();
        // Best score, best stage and the challenge-boss value are sent in one call. Success opens
        // the leaderboard; failure hides the update button and asks for authentication.
        clsMyGooglePlayGames.AddScoreToLeaderboard(nScore, nStage, nCBosss, b => {
            if (b)
            {
                txtMsgOut.text = "Your score in leaderboard has updated.";
                OnShowLeaderboard();
            }
            else
            {
                objBtnUpdateScore.SetActive(false);
                txtMsgOut.text = "Your need Authenticate GPGs at first.";
            }
        });
    }
    private void OnShowLeaderboard()
    {
        txtMsgOut.text = "Show leaderboard.";
        SDKMgr.Inst.OpenLeaderboardsuccess();
        clsMyGooglePlayGames.ShowLeaderboard();
    }
}
