/*
 * Fills the unlock panel with the knife's info, in the saved language, and its sprite, and plays a
 * sound. For knife ids up to 35 it also counts owned knives in that range and reports an SDK event
 * when the count is exactly 31.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WeaponUnlock : MonoBehaviour
{
    public Image imgKnife;
    public Text txtInfo;

    public void ShowWeapon(int knifeid)
    {
        txtInfo.text = GameManager.Inst.clsDBTabs.GetKnifeInfo(knifeid, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
        imgKnife.sprite = GameManager.Inst.clsDBTabs.GetKnifeSprite(knifeid);
        GameManager.Inst.PlaySnd(18);

        if(knifeid <= 35)
        {
            int nCount = 0;
            // Counts only the keys of dicPlayerKnives that are 35 or below; the values are not
            // read.
            foreach(KeyValuePair<int, int> item in GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives)
            {
                if(item.Key <= 35)
                {
                    nCount++;
                }
            }
            if(nCount == 31)
            {
                SDKMgr.Inst.GetAllFreeKnives();
            }
        }
    }
}
