/*
 * Shop row for a knife bought with real money through Unity IAP's codeless store listener. SetData
 * picks a product ID from nMoney and shows its localized price; the knife stays unshaded in both
 * cases. A click selects an owned knife, or hands the knife ID to SDKMgr and starts the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ListShopBuyRowView : ListCellView {

    public Text txtComment;
    public Text txtNeedMoney;
    public GameObject objNeedMoney;
    public Image imgKnife;

    public Material matCucoloris;
    private string sAPIProductId;

    public List<Image> lstNeedChgColorObjs;

    private ShopBuyRowData _rowData;
    private int nId;

    public override void SetData(ListData data) {

        base.SetData(data);
        _rowData = data as ShopBuyRowData;

        this.nId = _rowData.nKnifeID;

        if (_rowData.nMoney == 0) {
            objNeedMoney.SetActive(false);
            imgKnife.material = null;
        } else {

            // nMoney acts as a tier, not an amount: 1 maps to "knife1", and every other non-zero
            // value to "knife8".
            if (_rowData.nMoney == 1) {
                InitIAP("knife1");
            } else {
                InitIAP("knife8");
            }
            objNeedMoney.SetActive(true);
            imgKnife.material = null;
        }

        imgKnife.sprite = _rowData.sptKnife;
        txtComment.text = _rowData.sComment;

        lstNeedChgColorObjs.ForEach(item => {
            item.color = _rowData.cKeyColor;
        });
        txtNeedMoney.color = _rowData.cKeyColorEx;
    }

    private void InitIAP(string pid) {
        this.sAPIProductId = pid;
        UnityEngine.Purchasing.Product tmpPrd = CodelessIAPStoreListener.Instance.GetProduct(this.sAPIProductId);
        // When no product is found, the price text keeps whatever it showed before.
        if (tmpPrd != null) {
            txtNeedMoney.text = tmpPrd.metadata.localizedPriceString;
        }
    }

    public void OnItemClick() {

        if (!objNeedMoney.activeSelf) {

            // Bought knives use shop kind 4.
            GameManager.Inst.ChgCurKnifeFromShop(4, this.nId, imgKnife.sprite);

        } else {

            GameManager.Inst.PlaySnd(14);
            // The knife ID goes to SDKMgr before the purchase starts, because InitiatePurchase
            // carries only the product ID.
            SDKMgr.Inst.SetIAPKnifeID(this.nId);
            CodelessIAPStoreListener.Instance.InitiatePurchase(this.sAPIProductId);
        }
    }
}
