/*
 * Shows one challenge boss row. SetData picks the name by language, then asks the save manager for
 * the boss's kill info. Its callback sets the head sprite, shows the play or lock icon, masks the
 * head when the boss is locked, and fills the star sprites. Both buttons treat the play icon's
 * active state as the unlock flag before opening the game UI with the stored boss id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace KnifeGo
{
    public class ListChallengesRowView : ListCellView
    {
        private ChallengesRowData _rowData;
        /// <summary>
        /// Holds -1 until SetData copies the row's boss id; both click handlers pass this value on.
        /// </summary>
        int nBossID = -1;
        public Text txtBossName;
        public Image imgBossHead;
        public Material matCucoloris;
        public List<Image> lstStars;
        public Sprite sptFullStar;
        public Sprite sptEmptyStar;
        public Image imgIconPlay;
        public Image imgIconLock;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ChallengesRowData;                   // cast it as a ChallengesRowData

            nBossID = _rowData.nBossId;

            // Language index 0 selects the first name field; any other index selects the second.
            if(GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel == 0)
            {
                txtBossName.text = _rowData.sEnName;
            }
            else
            {
                txtBossName.text = _rowData.sCnName;
            }


            GameManager.Inst.clsSaveLoadManager.GetChallengeBossKilledInfo(nBossID, (unlock, bossid, starnum, killtime) =>
            {
                imgBossHead.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(bossid);
                if (unlock)
                {
                    imgIconPlay.gameObject.SetActive(true);
                    imgIconLock.gameObject.SetActive(false);
                    // A null material draws the head normally; locked bosses get matCucoloris
                    // instead.
                    imgBossHead.material = null;
                }
                else
                {
                    imgIconPlay.gameObject.SetActive(false);
                    imgIconLock.gameObject.SetActive(true);
                    imgBossHead.material = matCucoloris;
                }

                // Stars appear only for boss ids 0 through 99. For example, id 100 shows all stars
                // empty whatever starnum reports.
                if (_rowData.nBossId >= 0 && _rowData.nBossId < 100)
                {
                    SetStar(starnum);
                }
                else
                {
                    SetStar(0);
                }
            });
        }

        void SetStar(int n)
        {
            // Fills the first n stars and empties the rest. With 3 stars and n = 2, stars 0 and 1
            // are full and star 2 is empty; n = 0 empties all of them.
            for (int i = 0; i < lstStars.Count; i++)
            {
                if (i < n)
                {
                    lstStars[i].sprite = sptFullStar;
                }
                else
                {
                    lstStars[i].sprite = sptEmptyStar;
                }
            }
        }

        public void OnBtnPlayClick()
        {
            // The play icon is active only when the kill-info callback reported the boss as
            // unlocked, so locked rows do not start a game.
            if(imgIconPlay.gameObject.activeSelf)
            {
                GameManager.Inst.clsUIManager.OnShowUIGame(nBossID, 1);
            }

            // The sound plays whether or not the row is locked.
            GameManager.Inst.PlaySnd(9);
        }

        public void OnBtnBossClick()
        {
            if (imgIconPlay.gameObject.activeSelf)
            {
                GameManager.Inst.clsUIManager.OnShowUIGame(nBossID, 1);
            }

            GameManager.Inst.PlaySnd(9);
        }
    }
}
