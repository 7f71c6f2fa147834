/*
 * Shows one knife tied to a challenge boss, in three states. With no sptBoss and isDev set, an
 * in-development icon shows and the knife is masked. With no sptBoss and isDev clear, the "killed"
 * text shows with the required boss's sprite from the tables, and the knife is drawn plainly. With
 * sptBoss set, that sprite shows and the knife stays masked. A click clears tag category 1 for
 * this knife, refreshes this row's tag and the shop's tag, then equips the knife or opens the
 * challenge dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace KnifeGo
{
    public class ListShopChallengesRowView : ListCellView
    {
        private ShopChallengesRowData _rowData;
        public Text txtComment;
        public GameObject objBoss;
        public Image imgKnife;
        public Material matCucoloris;
        public Image imgBoss;
        public GameObject objTxtKilled, objIconInDev;
        public List<Image> lstNeedChgColorObjs;

        public GameObject objKnivesTag;

        int nId;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ShopChallengesRowData;                   // cast it as a ShopChallengesRowData

            nId = _rowData.nKnifeID;
            // A null sptBoss is what selects the killed or in-development states; any assigned
            // sprite means the boss is not yet beaten.
            if (_rowData.sptBoss == null)
            {
                if(_rowData.isDev)
                {
                    objIconInDev.SetActive(true);
                    imgBoss.gameObject.SetActive(false);
                    objTxtKilled.SetActive(false);

                    imgKnife.material = matCucoloris;
                }
                else
                {
                    objIconInDev.SetActive(false);
                    objTxtKilled.SetActive(true);
                    // Looks up the sprite by the required boss id instead of using the row's
                    // sprite.
                    imgBoss.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(_rowData.nNeedBossID);
                    imgBoss.gameObject.SetActive(true);
                    imgKnife.material = null;
                }
            }
            else
            {
                objIconInDev.SetActive(false);
                objTxtKilled.SetActive(false);
                imgBoss.sprite = _rowData.sptBoss;
                imgBoss.gameObject.SetActive(true);

                imgKnife.material = matCucoloris;
            }
            imgKnife.sprite = _rowData.sptKnife;
            txtComment.text = _rowData.sComment;
            lstNeedChgColorObjs.ForEach(item =>
            {
                item.color = _rowData.cKeyColor;
            });

            // The tag badge depends on GameManager state, not on the row data, so it is refreshed
            // after the data is applied.
            UpdateKnivesTag();
        }

        public void OnItemClick()
        {
            // SubTag runs before both refreshes so they read the cleared state.
            GameManager.Inst.SubTag(1, nId);
            UpdateKnivesTag();
            GameManager.Inst.clsUIShop.UpdateKnivesTag();

            // The "killed" text doubles as the unlocked flag: it is active only in the killed
            // state set by SetData.
            if(objTxtKilled.activeSelf)
            {
                GameManager.Inst.ChgCurKnifeFromShop(1, nId, imgKnife.sprite);
            }
            else
            {
                GameManager.Inst.PlaySnd(14);
                GameManager.Inst.ChallengeByTopDlg();
            }
        }
        void UpdateKnivesTag()
        {
            // Asks GameManager for tag category 1, the same category that SubTag clears in
            // OnItemClick.
            objKnivesTag.SetActive(GameManager.Inst.BtnKnivesItemTagShow(1, nId));
        }
    }
}
