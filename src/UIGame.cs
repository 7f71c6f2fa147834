/*
 * Drives the in-game HUD. On entry it uses the saved right-hand flag to pick either the left or
 * the right HP bar and knife counter, and every later HP and knife update goes to that pair. The
 * continue prompt hides the knife hit area and starts a 9-second timeout. Each way out of it (main
 * menu, restart, continue, timeout) hides the prompt, re-enables the hit area and cancels the
 * pending Invoke before handing control to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGame : AniUI
{
    public RectTransform rctHandDir;

    public GameObject objHP_L, objHP_R, objKnives_L, objKnives_R;

    public PlayerHeart clsPlayerHeart;

    public HPProgress clsHPProgressLeft, clsHPProgressRight;
    /// <summary>
    /// Assigned only in OnAniIn to one of the two public instances, so OnAniIn must have run before
    /// SetHPVal, SubHPVal, GetHP or UpdatePlayerKnife is called.
    /// </summary>
    HPProgress clsHPProgress;

    public PlayerKnives clsPlayerKnivesLeft, clsPlayerKnivesRight;
    PlayerKnives clsPlayerKnives;

    public GameObject objKnifeHitArea;

    public GameObject objUIContinue;

    protected override void OnAniIn(System.Action cb)
    {
        objUIContinue.SetActive(false);
        objKnifeHitArea.SetActive(true);
        // A true flag shows the left-side HP and knife widgets; false shows the right-side ones,
        // and the unused side is always deactivated.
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
        base.OnAniIn(cb);
    }
    protected override void OnAniOut(System.Action cb)
    {
        objUIContinue.SetActive(false);
        // Knives still in play are cleared on leaving the screen, before the base hide animation
        // runs.
        GameManager.Inst.ClearKnife();
        base.OnAniOut(cb);
    }

    public void SetHeart(int cv, int mv)
    {
        clsPlayerHeart.SetHeart(cv, mv);
    }

    public void SetHPVal(int c, int t, bool smooth = false)
    {
        // Both widgets get the same current/total pair, so HP and knife counter start in step.
        clsHPProgress.SetVal(c, t, smooth);
        clsPlayerKnives.SetVal(c, t, smooth);
    }
    public bool SubHPVal(int n)
    {
        // Only the HP bar changes here; the knife counter keeps its old value until SubPlayerKnife
        // or UpdatePlayerKnife is called.
        return clsHPProgress.SubVal(n);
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
        // Resyncs the knife counter to the HP bar's current value, for when the two have drifted
        // apart.
        clsPlayerKnives.SetCurVal(clsHPProgress.GetHP());
    }

    public void BackToMainUI()
    {
        objUIContinue.SetActive(false);
        objKnifeHitArea.SetActive(true);
        // Cancelling here stops a pending ContinueCountEnd from firing after the player has
        // already left the prompt.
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
        CancelInvoke();
        GameManager.Inst.ViewAdsForGameContinue();
    }

    public void ShowGameContinue()
    {
        objUIContinue.SetActive(true);
        objKnifeHitArea.SetActive(false);
        // If nothing is chosen within 9 seconds, ContinueCountEnd leaves the game through
        // GameManager.
        Invoke("ContinueCountEnd", 9.0f);
        GameManager.Inst.PlaySnd(objUIContinue.transform, 37, 10.0f);
    }
    public void ContinueCountEnd()
    {
        objUIContinue.SetActive(false);
        objKnifeHitArea.SetActive(true);
        CancelInvoke();
        GameManager.Inst.LeaveGameFromUIContinue();
    }
}
