/*
 * Shows one knife bought with tomatoes. When nNeedTomato is nonzero, SetData shows the cost and
 * masks the knife. A click equips the knife when it costs nothing; otherwise it hands the id and
 * cost to GameManager to buy it. The "can get" tag appears only while a cost is shown and the
 * saved nApple count covers it, and it is recomputed after every SetData and click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace KnifeGo
{
    public class ListShopTomatoRowView : ListCellView
    {

        private ShopTomatoRowData _rowData;
        public Text txtComment, txtNeedTomato;
        public GameObject objNeedTomato;
        public Image imgKnife;
        public Material matCucoloris;
        public List<Image> lstNeedChgColorObjs;

        int nId;
        int nNeedTomato;

        public GameObject objCanGetTag;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ShopTomatoRowData;                   // cast it as a ShopTomatoRowData

            nId = _rowData.nKnifeID;
            nNeedTomato = _rowData.nNeedTomato;
            // 0 means already obtainable: the cost is hidden and the knife drawn plainly.
            if (_rowData.nNeedTomato == 0)
            {
                objNeedTomato.SetActive(false);
                imgKnife.material = null;
            }
            else
            {
                txtNeedTomato.text = _rowData.nNeedTomato.ToString();
                objNeedTomato.SetActive(true);
                imgKnife.material = matCucoloris;
            }
            imgKnife.sprite = _rowData.sptKnife;
            txtComment.text = _rowData.sComment;
            lstNeedChgColorObjs.ForEach(item =>
            {
                item.color = _rowData.cKeyColor;
            });
            txtNeedTomato.color = _rowData.cKeyColorEx;

            UpdateKnivesTag();
        }

        public void OnItemClick()
        {
            if(!objNeedTomato.activeSelf)
            {
                // Shop category 0 is used when equipping.
                GameManager.Inst.ChgCurKnifeFromShop(0, nId, imgKnife.sprite);
            }
            else
            {
                GameManager.Inst.PlaySnd(14);
                // Passes the cost stored by SetData.
                GameManager.Inst.GetTomatoKnifeFromShop(nId, nNeedTomato);
            }
            // Refreshed after the click so the tag reflects any change that GetTomatoKnifeFromShop
            // made to nApple.
            UpdateKnivesTag();
        }

        void UpdateKnivesTag()
        {
            bool bCanGetTag = false;
            // The tag is checked only while a cost is shown. With a cost of 300, an nApple of 350
            // shows the tag and 250 hides it; equal values also show it.
            if(objNeedTomato.activeSelf)
            {
                if(nNeedTomato <= GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple)
                {
                    bCanGetTag = true;
                }
            }
            objCanGetTag.SetActive(bCanGetTag);
        }
    }
}
