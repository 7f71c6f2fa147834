/*
 * Shows one knife sold by in-app purchase. SetData hides the price when nMoney is 0. Otherwise it
 * picks a store product id, shows the price block, and fills the localized price if the Codeless
 * IAP listener is ready. A click equips an owned knife. If the knife is not owned, the click
 * records the knife id with the SDK manager and starts the purchase of the stored product, but
 * only once the store has initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace KnifeGo
{
    public class ListShopBuyRowView : ListCellView
    {

        private ShopBuyRowData _rowData;
        public Text txtComment, txtNeedMoney;
        public GameObject objNeedMoney;
        public Image imgKnife;
        public Material matCucoloris;
        public List<Image> lstNeedChgColorObjs;

        /// <summary>
        /// Set only by InitIAP, so it keeps its earlier value for rows with nMoney 0, whose click
        /// never reads it.
        /// </summary>
        string sAPIProductId;
        int nId;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ShopBuyRowData;                   // cast it as a ShopBuyRowData

            nId = _rowData.nKnifeID;
            // 0 means already owned: the price block is hidden.
            if (_rowData.nMoney == 0)
            {
                objNeedMoney.SetActive(false);
                imgKnife.material = null;
            }
            else
            {
                // Only 1 maps to "knife1"; any other nonzero value, for example 5, maps to
                // "knife8".
                if (_rowData.nMoney == 1)
                {
                    InitIAP("knife1");
                }
                else
                {
                    InitIAP("knife8");
                }
                objNeedMoney.SetActive(true);
                imgKnife.material = null;
            }
            imgKnife.sprite = _rowData.sptKnife;
            txtComment.text = _rowData.sComment;
            lstNeedChgColorObjs.ForEach(item =>
            {
                item.color = _rowData.cKeyColor;
            });
            txtNeedMoney.color = _rowData.cKeyColorEx;
        }

        private void InitIAP(string pid)
        {
            sAPIProductId = pid;

            // The price text is written only when the store is initialized and the product is
            // found; otherwise the text is left as it was.
            if (CodelessIAPStoreListener.initializationComplete)
            {
                Product prod = CodelessIAPStoreListener.Instance.GetProduct(sAPIProductId);
                if (prod != null)
                {
                    txtNeedMoney.text = prod.metadata.localizedPriceString;
                }
            }
        }

        public void OnItemClick()
        {
            if (!objNeedMoney.activeSelf)
            {
                // Shop category 4 is used when equipping.
                GameManager.Inst.ChgCurKnifeFromShop(4, nId, imgKnife.sprite);
            }
            else
            {
                // Before the store finishes initializing, clicking an unowned knife does nothing,
                // not even the sound.
                if (CodelessIAPStoreListener.initializationComplete)
                {
                    GameManager.Inst.PlaySnd(14);
                    // The knife id is recorded with the SDK manager before the purchase starts.
                    SDKMgr.Inst.SetIAPKnifeID(nId);
                    CodelessIAPStoreListener.Instance.InitiatePurchase(sAPIProductId);
                }
            }
        }
    }
}
