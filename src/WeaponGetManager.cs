/*
 * Shows an unlocked weapon, then runs the caller's callback once the player dismisses it. A new
 * request while the panel is already open only changes the weapon shown and replaces the stored
 * callback.
 */
using UnityEngine;

/// <summary>
/// 解锁的刀展示
/// </summary>
public class WeaponGetManager : MonoBehaviour
{
    public WeaponUnlock clsWeaponUnlock;

    /// <summary>
    /// Only the callback from the most recent AddNewWeaponGet call is kept and run.
    /// </summary>
    private System.Action actCallBack;

    public void AddNewWeaponGet(int knifeid, System.Action cb)
    {
        actCallBack = cb;
        // The weapon is set before the panel is activated, so the panel opens showing the right
        // weapon.
        if (!clsWeaponUnlock.gameObject.activeSelf) { 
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
        // The panel is hidden before the callback runs, so the callback can open it again.
        clsWeaponUnlock.gameObject.SetActive(false);
        if(actCallBack!=null)
            actCallBack();
    }
}
