/*
 * Shop row for a knife unlocked by watching ads. With nNeedAD of -1 the knife is shown plain and a
 * click selects it. Otherwise the remaining count is shown with matCucoloris on the knife, and a
 * click asks SDKMgr to play a video for this knife and count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// ad
public class ListShopADRowView : ListCellView {

    public Text txtComment;
    public Text txtNeedAD;
    public GameObject objAD;
    public Image imgKnife;

    public Material matCucoloris;

    public List<Image> lstNeedChgColorObjs;

    private ShopADRowData _rowData;
    private int nId;
    private int nNeedAD;

    public override void SetData(ListData data) {

        base.SetData(data);
        _rowData = data as ShopADRowData;

        this.nId = _rowData.nKnifeID;
        this.nNeedAD = _rowData.nNeedAD;

        if (_rowData.nNeedAD == -1) {
            objAD.SetActive(false);
            imgKnife.material = null;
        } else {
            // e.g. an nNeedAD of 3 shows "3 Left".
            txtNeedAD.text = _rowData.nNeedAD.ToString() + " Left";
            objAD.SetActive(true);
            imgKnife.material = matCucoloris;
        }

        imgKnife.sprite = _rowData.sptKnife;
        txtComment.text = _rowData.sComment;

        lstNeedChgColorObjs.ForEach(item => {
            item.color = _rowData.cKeyColor;
        });
        txtNeedAD.color = _rowData.cKeyColorEx;
    }

    public void OnItemClick() {

        // objAD's visibility, set in SetData, is the locked state.
        if (!objAD.activeSelf) {

            // Shop kind 3 here; level rows pass 0, challenge and tomato rows 1, bought rows 4.
            GameManager.Inst.ChgCurKnifeFromShop(3, this.nId,imgKnife.sprite);

        } else {

            GameManager.Inst.PlaySnd(14);
            SDKMgr.Inst.ShowVideoForKnife(this.nId, this.nNeedAD);
        }
    }
}
