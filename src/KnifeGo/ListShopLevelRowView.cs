/*
 * Shows one knife unlocked by clearing a stage. When nNeedLevelID is not -1, SetData shows the
 * requirement and masks the knife. A click first clears tag category 2 for this knife and
 * refreshes the row and shop tags. It then equips the knife when there is no requirement, or opens
 * the classic-mode dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace KnifeGo
{
    public class ListShopLevelRowView : ListCellView
    {
        private ShopLevelRowData _rowData;
        public Text txtComment, txtNeedLevel;
        public GameObject objLevel;
        public Image imgKnife;
        public Material matCucoloris;
        public List<Image> lstNeedChgColorObjs;
        public GameObject objKnivesTag;

        int nId;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ShopLevelRowData;                   // cast it as a ShopLevelRowData

            nId = _rowData.nKnifeID;
            // -1 means no stage requirement: the requirement block is hidden and the knife drawn
            // plainly.
            if (_rowData.nNeedLevelID == -1)
            {
                objLevel.SetActive(false);
                imgKnife.material = null;
            }
            else
            {
                // The stage is shown one-based: nNeedLevelID 4 displays "Clear Stage 5".
                txtNeedLevel.text = "Clear Stage " + (_rowData.nNeedLevelID + 1).ToString();
                objLevel.SetActive(true);
                imgKnife.material = matCucoloris;
            }
            imgKnife.sprite = _rowData.sptKnife;
            txtComment.text = _rowData.sComment;
            lstNeedChgColorObjs.ForEach(item =>
            {
                item.color = _rowData.cKeyColor;
            });
            txtNeedLevel.color = _rowData.cKeyColorEx;

            UpdateKnivesTag();
        }

        public void OnItemClick()
        {
            GameManager.Inst.SubTag(2, nId);
            UpdateKnivesTag();
            GameManager.Inst.clsUIShop.UpdateKnivesTag();

            // objLevel is inactive only for rows with nNeedLevelID -1; such knives are equipped
            // under shop category 2.
            if (!objLevel.activeSelf)
            {
                GameManager.Inst.ChgCurKnifeFromShop(2, nId, imgKnife.sprite);
            }
            else
            {
                GameManager.Inst.PlaySnd(14);
                GameManager.Inst.ClasicByTopDlg();
            }
        }

        void UpdateKnivesTag()
        {
            // Uses tag category 2, the one SubTag clears in OnItemClick.
            objKnivesTag.SetActive(GameManager.Inst.BtnKnivesItemTagShow(2, nId));
        }
    }
}
