/*
 * Shows the player's health as heart objects cloned from preHeart under this transform, with
 * hearts 0 to nCur-1 counted as full. SetHeart clamps its input and then takes one path. The same
 * maximum animates only the difference through AddHeart or SubHeart. A smaller maximum trims
 * surplus hearts and recurses so the difference is animated. A larger maximum rebuilds every heart
 * through ReCreateHearts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo {
    public class PlayerHeart : MonoBehaviour {
        public UnityEngine.GameObject preHeart;
        List<Animator> lstHeart;
        /// <summary>
        /// Starts at -1, so the first SetHeart, whose m is at least 1, takes the rebuild path that
        /// creates lstHeart.
        /// </summary>
        int nMax = -1;
        int nCur = -1;

        public void SetHeart(int c, int m) {
            if (c < 0) c = 0;
            if (m < 1) m = 1;
            if (c > m) c = m;

            if (nMax == m) {
                if (c < nCur) {
                    SubHeart(nCur - c);
                }
                else if (c > nCur) {
                    AddHeart(c - nCur);
                }
            }
            else if (m < nMax) {
                // --------------------------------
                // If max health is less than the number of current hearts,
                // remove out the rear-of-queue hearts.
                // --------------------------------

                if (c < m) {
                    // Example: nMax 5, nCur 4 and SetHeart(2, 3) destroy hearts 3 and 4 and set
                    // nCur and nMax to 3; the recursive call then hides heart 2.
                    for (int i = m; i < nMax; i++) {
                        UnityEngine.Object.Destroy(lstHeart[i].gameObject);
                    }
                    lstHeart.RemoveRange(m, nMax - m);
                    this.nCur = Math.Min(nCur, m);
                    this.nMax = m;
                    SetHeart(c, m);
                }
                else {
                    // Here c equals m, so every heart is rebuilt instead.
                    ReCreateHearts(c, m);
                }
            }
            else {
                ReCreateHearts(c, m);
            }
        }

        void ReCreateHearts(int c, int m) {
            nMax = m;
            nCur = c;

            if (lstHeart == null) {
                lstHeart = new List<Animator>();
            }
            for (int i = 0; i < lstHeart.Count; i++) {
                Destroy(lstHeart[i].gameObject);
            }
            lstHeart.Clear();

            for (int i = 0; i < nMax; i++) {
                GameObject go = GameObject.Instantiate<GameObject>(preHeart, transform);
                Animator ani = go.GetComponent<Animator>();
                go.SetActive(true);
                lstHeart.Add(ani);
            }
        }

        void AddHeart(int n) {
            if (nCur == nMax) {
                return;
            }
            if (nCur + n > nMax) {
                n = nMax - nCur;
            }
            if (n == 0) {
                return;
            }

            // Show triggers go to the next empty slots upward: nCur 1, nMax 4 and n 5 cut n to 3
            // and show hearts 1, 2 and 3.
            for (int i = 0; i < n; i++) {
                if (nCur + i < nMax) {
                    lstHeart[nCur + i].SetTrigger("show");
                }
            }

            nCur += n;
            if (nCur > nMax) {
                nCur = nMax;
            }
        }

        void SubHeart(int n) {
            if (nCur == 0) {
                return;
            }
            if (nCur - n < 0)
                n = nCur;
            if (n == 0) {
                return;
            }

            for (int i = 0; i < n; i++) {
                if (nCur - i - 1 >= 0) {
                    lstHeart[nCur - i - 1].SetTrigger("hide");
                }
            }

            nCur -= n;
            if (nCur < 0) {
                nCur = 0;
            }
        }
    }
}
