/*
 * Shop row for a knife bought with tomatoes, counted in the save data's nCoinNum. A price of 0
 * means owned and shows the knife plain. Any other price shades the knife and shows the amount. A
 * click selects an owned knife; on a priced one it spends the coins, saves and selects, or opens
 * the tomato panel when there are too few.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListShopTomatoRowView : ListCellView {

    public Text txtComment;
    public Text txtNeedTomato;
    public GameObject objTomato;
    public Image imgKnife;

    public Material matCucoloris;

    public List<Image> lstNeedChgColorObjs;

    private ShopTomatoRowData _rowData;
    private int nId;
    private int nNeedTomato;

    public override void SetData(ListData data) {

        base.SetData(data);
        _rowData = data as ShopTomatoRowData;

        this.nId = _rowData.nKnifeID;
        this.nNeedTomato = _rowData.nNeedTomato;


        if (_rowData.nNeedTomato == 0) {
            objTomato.SetActive(false);
            imgKnife.material = null;
        } else {
            txtNeedTomato.text = _rowData.nNeedTomato.ToString();
            objTomato.SetActive(true);
            imgKnife.material = matCucoloris;
        }
        
        imgKnife.sprite = _rowData.sptKnife;
        txtComment.text = _rowData.sComment;
        lstNeedChgColorObjs.ForEach(item => {
            item.color = _rowData.cKeyColor;
        });
        txtNeedTomato.color = _rowData.cKeyColorEx;
    }

    // buy or select
    public void OnItemClick() {

        if (!objTomato.activeSelf) {

            // Shop kind 1, the same value used after a purchase below and by challenge rows.
            GameManager.Inst.ChgCurKnifeFromShop(1, this.nId,imgKnife.sprite);

        } else {

            // Exact change is enough, e.g. 50 coins buy a 50-tomato knife and leave 0.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nCoinNum >= this.nNeedTomato) {

                GameManager.Inst.clsSaveLoadManager.clsSaveData.nCoinNum -= this.nNeedTomato;
                // Saved before selecting so the deducted coins are written out.
                GameManager.Inst.clsSaveLoadManager.Save();
                GameManager.Inst.PlaySnd(10);

                GameManager.Inst.ChgCurKnifeFromShop(1, this.nId,imgKnife.sprite);

            } else {
                GameManager.Inst.PlaySnd(14);
                // add more tomato 
                UIManager.Inst.OnShowUITomato();
            }

        }

    }

}
