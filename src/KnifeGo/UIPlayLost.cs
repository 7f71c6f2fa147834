using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIPlayLost : AniUI
    {
        public UIGroup clsTopBar;
        public UIGroup clsBottom;

        public Text txtScore;
        public Text txtStage;
        public Text txtTitle;

        public GameObject objKnivesTag;

        protected override void OnAniIn(System.Action cb)
        {
            UpdateKnivesTag();

            GameManager.Inst.PlaySnd(10);

            clsTopBar.OnGroupShow(0.0f);
            clsBottom.OnGroupShow(0.0f);

            int stage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage;

            txtScore.text = "SCORE " + GameManager.Inst.clsSaveLoadManager.clsSaveData.nScore;
            txtStage.text = "STAGE " + stage;

            int nPreStage = GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage - 1;
            switch (nPreStage)
            {
                case -1:
                case 0:
                    stage = 0; break;
                case 1:
                case 2:
                    stage = 1; break;
                case 3:
                    stage = 3; break;
                case 4:
                    stage = 4; break;
                case 5:
                case 6:
                    stage = 6; break;
                case 7:
                    stage = 8; break;
                case 8:
                    stage = 11; break;
                case 9:
                    stage = 13; break;
                case 10:
                    stage = 18; break;
                case 11:
                    stage = 21; break;
                case 12:
                    stage = 27; break;
                case 13:
                    stage = 31; break;
                case 14:
                    stage = 34; break;
                case 15:
                    stage = 45; break;
                case 16:
                    stage = 53; break;
                case 17:
                    stage = 57; break;
                case 18:
                    stage = 66; break;
                case 19:
                    stage = 75; break;
                case 20:
                    stage = 87; break;
                case 21:
                    stage = 89; break;
                case 22:
                    stage = 92; break;
                case 23:
                    stage = 94; break;
                case 24:
                    stage = 97; break;
                case 25:
                    stage = 98; break;
                case 26:
                case 27:
                case 28:
                    stage = 99; break;
                default:
                    stage = 100; break;
            }
            txtTitle.text = "BEAT " + stage + "% PLAYER";

            base.OnAniIn(cb);
        }

        protected override void OnAniOut(System.Action cb)
        {
            clsTopBar.OnGroupHide(0.0f);
            clsBottom.OnGroupHide(0.0f);

            SDKMgr.Inst.ShowInterstitial_GameLose();

            base.OnAniOut(cb);
        }

        private void UpdateKnivesTag()
        {
            objKnivesTag.SetActive(GameManager.Inst.BtnKnivesTagShow());
        }
    }
}
