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

        int nPp = 0;
        switch(GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage - 1)
        {
            case -1:
            case 0:
                nPp = 0;
                break;
            case 1:
            case 2:
                nPp = 1;
                break;
            case 3:
                nPp = 3;
                break;
            case 4:
                nPp = 4;
                break;
            case 5:
                nPp = 6;
                break;
            case 6:
            case 7:
                nPp = 8;
                break;
            case 8:
                nPp = 11;
                break;
            case 9:
                nPp = 13;
                break;
            case 10:
                nPp = 18;
                break;
            case 11:
                nPp = 21;
                break;
            case 12:
                nPp = 27;
                break;
            case 13:
                nPp = 31;
                break;
            case 14:
                nPp = 34;
                break;
            case 15:
                nPp = 45;
                break;
            case 16:
                nPp = 53;
                break;
            case 17:
                nPp = 57;
                break;
            case 18:
                nPp = 66;
                break;
            case 19:
                nPp = 75;
                break;
            case 20:
                nPp = 87;
                break;
            case 21:
                nPp = 89;
                break;
            case 22:
                nPp = 92;
                break;
            case 23:
                nPp = 94;
                break;
            case 24:
                nPp = 97;
                break;
            case 25:
                nPp = 98;
                break;
            case 26:
            case 27:
            case 28:
                nPp = 99;
                break;
            default:
                nPp = 100;
                break;
        }
        txtTitle.text = "BEAT " + nPp.ToString() + "% PLAYER";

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
