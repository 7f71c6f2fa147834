/*
 * Fills a popup with a newly unlocked knife's picture and localized text; UseWeapon equips that
 * knife and hands closing back to the weapon manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class WeaponUnlock : MonoBehaviour
    {
        public Image imgKnife;
        public Text txtInfo;
        private int nKnifeID;

        public void ShowWeapon(int knifeid)
        {
            nKnifeID = knifeid;
            txtInfo.text = GameManager.Inst.clsDBTabs.GetKnifeInfo(knifeid, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
            imgKnife.sprite = GameManager.Inst.clsDBTabs.GetKnifeSprite(knifeid);
            GameManager.Inst.PlaySnd(18);
            // For knife ids up to 35, counts the owned knives whose ids are up to 35 and calls
            // GetAllFreeKnives only when that count is exactly 31.
            if (knifeid <= 35) {
              var obtainedKnivesCount = 0;
               foreach (var knifePair in GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives) {
                 if (knifePair.Key <= 35) {
                   ++obtainedKnivesCount;
                 }
               }
               if (obtainedKnivesCount == 31) {
                 SDKMgr.Inst.GetAllFreeKnives();
               }
             }
        }

        public void UseWeapon()
        {
            // Equips first, then lets the manager hide this popup and run its callback.
            GameManager.Inst.ChgKnifeFromWeaponUnlock(nKnifeID);
            GameManager.Inst.clsWeaponGetManager.OnWeaponUnlockClick();
        }

        public void HideMe()
        {
            gameObject.SetActive(false);
        }
    }
}
