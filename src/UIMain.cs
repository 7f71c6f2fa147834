/*
 * Main menu. On entry it refreshes the knives badge and the stage/score line, then reveals its
 * groups in a staggered order and shows the rating prompt at 1.2 s. Each menu button plays a
 * sound, hides every group through DoAniOut and schedules the matching UIManager screen change
 * 0.75 s later, so the hide animation runs before the switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMain : AniUI
{
    public UIGroup clsLogo;
    public UIGroup clsBtnChallenges;
    public UIGroup clsBtnPlay;
    public UIGroup clsBottomBtns;
    public UIGroup clsKnife;
    public UIGroup clsStageAndScore;

    public Text txtStageNScore;

    public GameObject objKnivesTag;

    protected override void OnAniIn(System.Action cb)
    {
        UpdateKnivesTag();
        txtStageNScore.text = "STAGE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage.ToString() + " - SCORE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nScore.ToString();

        GameManager.Inst.PlaySndDelay(7, 0.1f);
        clsKnife.OnGroupShow();

        // Reveal delays in seconds: knife 0, stage/score 0.3, logo and challenges 0.6, play 0.9,
        // bottom buttons 1.0.
        clsStageAndScore.OnGroupShow(0.3f);

        clsLogo.OnGroupShow(0.6f);
        GameManager.Inst.PlaySndDelay(20, 0.6f);

        clsBtnChallenges.OnGroupShow(0.6f);
        clsBtnPlay.OnGroupShow(0.9f);
        clsBottomBtns.OnGroupShow(1f);

        // The button handlers never cancel this Invoke, so it still fires if a button is pressed
        // within the first 1.2 s.
        Invoke("ShowRating", 1.2f);
        base.OnAniIn(cb);
    }

    void DoAniOut()
    {
        clsKnife.OnGroupHide();

        clsStageAndScore.OnGroupHide();

        clsLogo.OnGroupHide();
        clsBtnChallenges.OnGroupHide();
        clsBtnPlay.OnGroupHide();
        clsBottomBtns.OnGroupHide();
    }
    /// <summary>
    /// Does not call DoAniOut; the groups are already hidden by the button handler that started the
    /// screen change.
    /// </summary>
    protected override void OnAniOut(System.Action cb)
    {
        base.OnAniOut(cb);
    }

    public void OnBtnPlay()
    {
        GameManager.Inst.PlaySnd(11);
        DoAniOut();
        // Cancelling first means a repeated tap reschedules the single transition instead of
        // queueing a second one.
        CancelInvoke("DoPlay");
        Invoke("DoPlay", 0.75f);
    }
    public void OnBtnChallenges()
    {
        GameManager.Inst.PlaySnd(11);
        DoAniOut();
        CancelInvoke("DoChallenges");
        Invoke("DoChallenges", 0.75f);
    }

    public void OnBtnShop()
    {
        GameManager.Inst.PlaySnd(11);

        DoAniOut();
        CancelInvoke("DoShop");
        Invoke("DoShop", 0.75f);
    }
    public void OnBtnConfig()
    {
        GameManager.Inst.PlaySnd(11);

        DoAniOut();
        CancelInvoke("DoConfig");
        Invoke("DoConfig", 0.75f);
    }
    public void OnBtnLeaderboard()
    {
        GameManager.Inst.PlaySnd(11);

        DoAniOut();
        CancelInvoke("DoLeaderloard");
        Invoke("DoLeaderloard", 0.75f);
    }

    void DoPlay()
    {
        // 获取首个随机boss ID;
        int nBossID = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(false);
        GameManager.Inst.clsUIManager.OnShowUIGame(nBossID);
    }
    void DoChallenges()
    {
        GameManager.Inst.clsUIManager.OnShowUIChallengesSel();
    }
    void DoShop()
    {
        GameManager.Inst.clsUIManager.OnShowUIShop();
    }
    void DoConfig()
    {
        GameManager.Inst.clsUIManager.OnShowUIConfig();
    }
    void DoLeaderloard()
    {
        GameManager.Inst.clsUIManager.OnShowUILeaderboard();
    }

    void ShowRating()
    {
        GameManager.Inst.ShowRatingUI();
    }
    void UpdateKnivesTag()
    {
        objKnivesTag.SetActive(GameManager.Inst.BtnKnivesTagShow());
    }
}
