/*
 * Button handlers for a rating prompt. "Rate it now" and "No thanks" each write their own value
 * into the "rating" entry of the save manager's misc dictionary, save, and hide the prompt; "Rate
 * it now" also opens the store page. "Remind me later" writes nothing and only clears the
 * game-times count before hiding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using EnhancedUI;

namespace KnifeGo
{
    public class InGameRating : MonoBehaviour
    {
        public void OnRateItNow()
        {
            Dictionary<string, string> dicMisc = GameManager.Inst.clsSaveLoadManager.GetDicMisc();
            // Only an existing "rating" key is overwritten. If the key is absent, no choice is
            // recorded, but Save still runs.
            if (dicMisc.ContainsKey("rating"))
            {
                dicMisc["rating"] = "yes";
            }
            GameManager.Inst.clsSaveLoadManager.Save();
            gameObject.SetActive(false);

            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sword.knife.hit.knifego");
        }

        public void OnRemindMeLate()
        {
            // The "rating" entry is left untouched here; only the game-times count is reset.
            GameManager.Inst.ClearGameTimes();

            gameObject.SetActive(false);
        }

        public void OnNoThanks()
        {
            Dictionary<string, string> dicMisc = GameManager.Inst.clsSaveLoadManager.GetDicMisc();
            if (dicMisc.ContainsKey("rating"))
            {
                dicMisc["rating"] = "deny";
            }
            GameManager.Inst.clsSaveLoadManager.Save();
            gameObject.SetActive(false);
        }
    }
}
