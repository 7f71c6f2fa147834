/*
 * Shows one knife that is unlocked by watching ads. SetData shows the remaining-ads counter and
 * masks the knife when nNeedAD is not -1, then asks the save manager whether the ad path is open,
 * showing either the counter and ad icon or a lock. A click does nothing while locked, equips the
 * knife when no ads are needed, or starts a reward video for this knife. Update swaps the ad icon
 * every frame to match video availability.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace KnifeGo
{
    public class ListShopADRowView : ListCellView
    {

        private ShopADRowData _rowData;
        public Text txtComment, txtNeedAD;
        public GameObject objAD;
        public Image imgKnife;
        public Material matCucoloris;
        public List<Image> lstNeedChgColorObjs;

        int nId;
        int nNeedAD;
        public Image objADsIcon;
        public List<Sprite> lstAdsSprite;

        public GameObject objBell;
        public GameObject objLock;

        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data
            base.SetData(data);               // store data
            _rowData = data as ShopADRowData;                   // cast it as a ShopADRowData

            nId = _rowData.nKnifeID;
            nNeedAD = _rowData.nNeedAD;
            // -1 means no ads are required, so the counter is hidden and the knife is drawn
            // without the mask.
            if (_rowData.nNeedAD == -1)
            {
                objAD.SetActive(false);
                imgKnife.material = null;
            }
            else
            {
                // For example, nNeedAD 3 displays "3 Left".
                txtNeedAD.text = _rowData.nNeedAD.ToString() + " Left";
                objAD.SetActive(true);
                imgKnife.material = matCucoloris;
            }
            imgKnife.sprite = _rowData.sptKnife;
            txtComment.text = _rowData.sComment;
            lstNeedChgColorObjs.ForEach(item =>
            {
                item.color = _rowData.cKeyColor;
            });
            txtNeedAD.color = _rowData.cKeyColorEx;

            // Runs after the counter text is set. When the save manager says the ad path is not
            // open, the counter and icon are hidden and the lock shown, which also blocks
            // OnItemClick.
            if (GameManager.Inst.clsSaveLoadManager.IsAdKnifeUnLock(nId, nNeedAD))
            {
                txtNeedAD.gameObject.SetActive(true);
                objADsIcon.gameObject.SetActive(true);

                objLock.SetActive(false);
            }
            else
            {
                txtNeedAD.gameObject.SetActive(false);
                objADsIcon.gameObject.SetActive(false);

                objLock.SetActive(true);
            }
        }

        public void OnItemClick()
        {
            // 锁住时不应该有反应
            if(objLock.activeSelf)
            {
                return;
            }

            if(!objAD.activeSelf)
            {
                // Shop category 3 is used when equipping; objAD is inactive only when nNeedAD was
                // -1.
                GameManager.Inst.ChgCurKnifeFromShop(3, nId, imgKnife.sprite);
            }
            else
            {
                GameManager.Inst.PlaySnd(14);
                // Passes the knife id and the remaining count stored by SetData.
                SDKMgr.Inst.ShowVideoForKnife(nId, nNeedAD);
            }
        }

        void Update()
        {
            // Uses sprite 0 when a reward video is ready and sprite 1 otherwise, so lstAdsSprite
            // needs at least two entries.
            if (SDKMgr.Inst.IsRewardVideoFilled())
            {
                objADsIcon.sprite = lstAdsSprite[0];
            }
            else
            {
                objADsIcon.sprite = lstAdsSprite[1];
            }
        }
    }
}
