/*
 * Handlers for the three buttons of a rating prompt. Rate and No-thanks record the choice under
 * "rating" in the misc save dictionary, save and hide the prompt. Rate also opens a fixed store
 * URL. Remind-later only calls GameManager.ClearGameTimes and hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class InGameRating : MonoBehaviour {
       
    public void OnRateItNow() {

        Dictionary<string, string> tmpdic = GameManager.Inst.clsSaveLoadManager.GetDicMisc();
        // The choice is written only if the key already exists; otherwise nothing is recorded,
        // though Save still runs.
        if (tmpdic.ContainsKey("rating")) {
            tmpdic["rating"] = "yes";
        }
        GameManager.Inst.clsSaveLoadManager.Save();
        gameObject.SetActive(false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.rentaria.sword.knife.hit.knifego");
    }

    public void OnRemindMeLate() {
        GameManager.Inst.ClearGameTimes();
        gameObject.SetActive(false);
    }

    public void OnNoThanks() {
        Dictionary<string, string> tmpdic = GameManager.Inst.clsSaveLoadManager.GetDicMisc();
        if (tmpdic.ContainsKey("rating")) {
            tmpdic["rating"] = "deny";
        }
        GameManager.Inst.clsSaveLoadManager.Save();
        gameObject.SetActive(false);
    }
}
