/*
 * Shop row for a knife earned by beating a challenge boss. SetData picks one of three looks from
 * sptBoss and isDev: the given boss sprite with the knife shaded, an in-development icon with the
 * knife shaded, or the required boss with the killed text and a plain knife. The killed text then
 * acts as the owned flag: a click selects the knife when it shows and opens the challenge prompt
 * otherwise. Every click first calls SubTag(1, id), then refreshes the tag here and in the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListShopChallengesRowView : ListCellView {

    public Text txtComment;

    public GameObject objBoss;
    public Image imgKnife;

    public Material matCucoloris;
    public Image imgBoss;
    public GameObject objTxtKilled;
    public GameObject objIconInDev;
    public GameObject objKnivesTag;
    public List<Image> lstNeedChgColorObjs;

    private ShopChallengesRowData _rowData;
    private int nId;

    public override void SetData(ListData data) {

        base.SetData(data);
        _rowData = data as ShopChallengesRowData;

        this.nId = _rowData.nKnifeID;

        // A null sptBoss with isDev false is the only case that shows objTxtKilled, which
        // OnItemClick treats as owned.
        if (_rowData.sptBoss == null) {

            if (_rowData.isDev) {
                objIconInDev.SetActive(true);
                imgBoss.gameObject.SetActive(false);
                objTxtKilled.SetActive(false);
                imgKnife.material = matCucoloris;
            } else {
                objIconInDev.SetActive(false);
                objTxtKilled.SetActive(true);
                imgBoss.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(_rowData.nNeedBossID);
                imgBoss.gameObject.SetActive(true);
                imgKnife.material = null;
            }

        } else {

            objIconInDev.SetActive(false);
            objTxtKilled.SetActive(false);

            imgBoss.sprite = _rowData.sptBoss;
            imgBoss.gameObject.SetActive(true);
            imgKnife.material = matCucoloris;
        }

        imgKnife.sprite = _rowData.sptKnife;
        txtComment.text = _rowData.sComment;

        lstNeedChgColorObjs.ForEach(item => {
            item.color = _rowData.cKeyColor;
        });

        UpdateKnivesTag();
    }

    public void OnItemClick() {

        // The tag is updated before both refreshes so this row and the shop read the new state.
        GameManager.Inst.SubTag(1, this.nId);

        //ui
        UpdateKnivesTag();
        GameManager.Inst.clsUIShop.UpdateKnivesTag();

        // The killed text is the owned flag, since SetData shows it only for the unlocked look.
        if (objTxtKilled.activeSelf) {
            GameManager.Inst.ChgCurKnifeFromShop(1, this.nId, imgKnife.sprite);
        } else {
            GameManager.Inst.PlaySnd(14);
            GameManager.Inst.ChallengeByTopDlg();
        }
    }

    private void UpdateKnivesTag() {
        // Category 1 matches the SubTag call in OnItemClick; level rows use 0.
        objKnivesTag.SetActive(GameManager.Inst.BtnKnivesItemTagShow(1, this.nId));
    }
}
