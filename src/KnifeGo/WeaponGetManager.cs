/*
 * Shows the weapon unlock popup for a new knife and, when the player uses it, hides the popup and
 * runs the caller's callback.
 */
using System;
using UnityEngine;

namespace KnifeGo
{
    public class WeaponGetManager : MonoBehaviour
    {
        public WeaponUnlock clsWeaponUnlock;
        private Action actCallBack;

        public void AddNewWeaponGet(int knifeid, Action cb)
        {
            // Only the latest callback is kept; a second unlock while the popup is open replaces
            // both its content and the earlier callback.
            actCallBack = cb;
            if (!clsWeaponUnlock.gameObject.activeSelf)
            {
                clsWeaponUnlock.ShowWeapon(knifeid);
                clsWeaponUnlock.gameObject.SetActive(true);
            }
            else
            {
                clsWeaponUnlock.ShowWeapon(knifeid);
            }
        }

        public void OnWeaponUnlockClick()
        {
            clsWeaponUnlock.HideMe();
            if(actCallBack!=null)
            {
                actCallBack();
            }
        }
        
    }
}
