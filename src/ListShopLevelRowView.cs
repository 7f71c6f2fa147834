/*
 * Shop row for a knife tied to a level. objLevel shows whenever nNeedLevelID is not -1 and marks
 * the knife as locked: a click then plays a sound and opens the challenge prompt. Otherwise a
 * click selects the knife with shop kind 0. Every click first updates the item tag for category 0
 * and refreshes this row and the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// level view
public class ListShopLevelRowView : ListCellView {

    public Text txtComment;
    public GameObject objLevel;
    public Image imgKnife;

    public Material matCucoloris;

    public List<Image> lstTmpImages;


    public GameObject objKnivesTag;


    public List<Image> lstNeedChgColorObjs;

    private ShopLevelRowData _rowData;
    private int nId;

    public override void SetData(ListData data) {

        base.SetData(data);
        _rowData = data as ShopLevelRowData;
        this.nId = _rowData.nKnifeID;

        // Unlike the other shop rows, this never changes the knife material and gives no text the
        // extra key color.
        objLevel.SetActive(_rowData.nNeedLevelID != -1);

        imgKnife.sprite = _rowData.sptKnife;
        txtComment.text = _rowData.sComment;
        lstNeedChgColorObjs.ForEach(item => {
            item.color = _rowData.cKeyColor;
        });

        UpdateKnivesTag();
    }

    
    public void OnItemClick() {

        GameManager.Inst.SubTag(0, this.nId);

        //ui
        UpdateKnivesTag();
        GameManager.Inst.clsUIShop.UpdateKnivesTag();


        if (!objLevel.activeSelf) {

            GameManager.Inst.ChgCurKnifeFromShop(0, this.nId,imgKnife.sprite);

        } else {
            GameManager.Inst.PlaySnd(14);
            GameManager.Inst.ChallengeByTopDlg();
        }
    }

    private void UpdateKnivesTag() {
        objKnivesTag.SetActive(GameManager.Inst.BtnKnivesItemTagShow(0, this.nId));
    }

}
