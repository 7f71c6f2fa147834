/*
 * Shows an integer on a Text and animates each change. InitMe sets the value at once, and
 * SetNumber rolls from the shown value to the new one over fRollTime seconds. nShown tracks what
 * is on screen mid-roll and nTarget the value asked for, so a new target set mid-roll starts from
 * the current figure.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    /// <summary>
    /// A number on a Text that rolls to each new value.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class SlidingNumber : MonoBehaviour
    {
        public float fRollTime = 0.5f;

        private Text comText;
        private int nShown;
        private int nTarget;

        public void InitMe(int n)
        {
            StopAllCoroutines();
            nShown = n;
            nTarget = n;
            ShowNumber(n);
        }

        /// <summary>
        /// Rolls the shown number to n, with a sound when snd. Answers whether it changed.
        /// </summary>
        public bool SetNumber(int n, bool snd = false)
        {
            // Compared with the target rather than the shown value, so repeating the target
            // mid-roll neither restarts the roll nor replays the sound.
            if (n == nTarget)
            {
                return false;
            }
            nTarget = n;
            if (snd)
            {
                GameManager.Inst.PlaySnd((int)AudioMap.Snd.AddRewardCoin);
            }

            StopAllCoroutines();
            // A coroutine cannot start on an inactive object, so an inactive one jumps straight to
            // the value.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DoRoll(nShown, n));
            }
            else
            {
                nShown = n;
                ShowNumber(n);
            }
            return true;
        }

        IEnumerator DoRoll(int from, int to)
        {
            float dt = 0f;
            while (dt < fRollTime)
            {
                dt += Time.deltaTime;
                // The cast truncates: rolling 0 to 10, a quarter of the way shows 2, not 2.5. The
                // lines after the loop set the exact end value.
                nShown = (int)Mathf.Lerp(from, to, dt / fRollTime);
                ShowNumber(nShown);
                yield return null;
            }
            nShown = to;
            ShowNumber(to);
        }

        void ShowNumber(int n)
        {
            if (comText == null)
            {
                comText = GetComponent<Text>();
            }
            comText.text = n.ToString();
        }
    }
}
