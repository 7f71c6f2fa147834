/*
 * Game-over screen. On entry it refreshes the knives badge and shows the saved score and stage. It
 * then maps the stage through a fixed table to the "beat N% player" title before the base show
 * animation runs. Leaving hides the top and bottom groups.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayLost : AniUI
{
    public UIGroup clsTopBar;
    public UIGroup clsBottom;

    public Text txtScore, txtStage, txtTitle;

    public GameObject objKnivesTag;

    protected override void OnAniIn(System.Action cb)
    {
        UpdateKnivesTag();

        GameManager.Inst.PlaySnd(10);

        clsTopBar.OnGroupShow();
        clsBottom.OnGroupShow();

        int nStage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage;
        txtScore.text = "SCORE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nScore.ToString();
        txtStage.text = "STAGE " + nStage.ToString();

        int nBeatPercent = 0;
        // The switch is keyed on stage minus one. Stage 0 or 1 gives 0%, stages 2–3 give 1%, stage
        // 11 (case 10) gives 18%, and stages 27–29 give 99%. Any value not listed, such as stage
        // 30 and above or a stage below 0, falls to 100%. From stage 0 upward the percentages
        // never decrease.
        switch(GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage - 1)
        {
            case -1:
            case 0:
                nBeatPercent = 0;
                break;
            case 1:
            case 2:
                nBeatPercent = 1;
                break;
            case 3:
                nBeatPercent = 3;
                break;
            case 4:
                nBeatPercent = 4;
                break;
            case 5:
                nBeatPercent = 6;
                break;
            case 6:
            case 7:
                nBeatPercent = 8;
                break;
            case 8:
                nBeatPercent = 11;
                break;
            case 9:
                nBeatPercent = 13;
                break;
            case 10:
                nBeatPercent = 18;
                break;
            case 11:
                nBeatPercent = 21;
                break;
            case 12:
                nBeatPercent = 27;
                break;
            case 13:
                nBeatPercent = 31;
                break;
            case 14:
                nBeatPercent = 34;
                break;
            case 15:
                nBeatPercent = 45;
                break;
            case 16:
                nBeatPercent = 53;
                break;
            case 17:
                nBeatPercent = 57;
                break;
            case 18:
                nBeatPercent = 66;
                break;
            case 19:
                nBeatPercent = 75;
                break;
            case 20:
                nBeatPercent = 87;
                break;
            case 21:
                nBeatPercent = 89;
                break;
            case 22:
                nBeatPercent = 92;
                break;
            case 23:
                nBeatPercent = 94;
                break;
            case 24:
                nBeatPercent = 97;
                break;
            case 25:
                nBeatPercent = 98;
                break;
            case 26:
            case 27:
            case 28:
                nBeatPercent = 99;
                break;
            default:
                nBeatPercent = 100;
                break;
        }
        txtTitle.text = "BEAT " + nBeatPercent.ToString() + "% PLAYER";

        base.OnAniIn(cb);
    }

    protected override void OnAniOut(System.Action cb)
    {
        clsTopBar.OnGroupHide();
        clsBottom.OnGroupHide();
        base.OnAniOut(cb);
    }

    private void UpdateKnivesTag()
    {
        objKnivesTag.SetActive(GameManager.Inst.BtnKnivesTagShow());
    }
}
