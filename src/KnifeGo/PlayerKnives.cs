using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo {
	public class PlayerKnives : MonoBehaviour {
		public UnityEngine.GameObject preKnife;
		List<Animator> lstKnives;
		int nMax = 4;
		int nCur = 4;

        /// <summary>
        /// From ‘SetVal’ to complete the operation of the number of knife showed.
        /// </summary>
        /// <param name="c">(int)Current Value</param>
        /// <param name="m">(int)Max Value</param>
        /// <param name="smooth">(bool)Animate the change instead of rebuilding the knives.</param> 
        public void SetVal(int c, int m, bool smooth = false) {
            if (c < 0) c = 0;
            if (m < 1) m = 1;

            if (!smooth) {
                nMax = m;
                nCur = c;

                // 根据m的值，动态修改总刀数
                if (lstKnives == null) {
                    lstKnives = new List<Animator>();
                }
                for (int i = 0; i < lstKnives.Count; i++) {
                    Destroy(lstKnives[i].gameObject);
                }
                lstKnives.Clear();

                for (int i = 0; i < nMax; i++) {
                    GameObject go = GameObject.Instantiate<GameObject>(preKnife, transform);
                    Animator ani = go.GetComponent<Animator>();
                    lstKnives.Add(ani);
                }
                for (int i = 0; i < nMax; i++) {
                    RectTransform rect = lstKnives[i].GetComponent<RectTransform>();
                    rect.SetSiblingIndex(nMax - i - 1);
                }
            }
            else {
                if (c < nCur) {
                    SubKnife(nCur - c);
                }
                else if (c > nCur) {
                    AddKnife(c - nCur);
                }
            }
        }

        /// <summary>
        /// Subtracts knives and tells whether there were enough left.
        /// </summary>
        /// <param name="n">(int)Sub Value</param>
        /// <returns>FALSE: not enough knives were left</returns>
        public bool SubVal(int n) {
            if (nCur - n < 0) {
                SetVal(nCur - n, nMax, true);
                return false;
            }
            else {
                SetVal(nCur - n, nMax, true);
                return true;
            }
        }

        /// <summary>
        /// Monster used to determine the number of knife number.
        /// </summary>
        /// <returns>(int) Player knives number.</returns>
        public int GetHP() {
            return nCur;
        }

        /// <summary>
        /// Specifies the number of player knives
        /// </summary>
        /// <param name="c">(int)Player knives number.</param>
        public void SetCurVal(int c) {
            SetVal(c, nMax, true);
        }
        
        void AddKnife(int n) {
            if (nCur == nMax) {
                return;
            }
            if (nCur + n > nMax) {
                n = nMax - nCur;
            }
            if (n == 0) {
                return;
            }

            for (int i = 0; i < n; i++) {
                if (nCur + i < nMax) {
                    lstKnives[nCur + i].SetTrigger("show");
                }
            }

            nCur += n;
            if (nCur > nMax) {
                nCur = nMax;
            }
        }

        void SubKnife(int n)
        {
            if (nCur == 0)
            {
                return;
            }
            if (nCur - n < 0)
                n = nCur;
            if (n==0)
            {
                return;
            }

            for (int i = 0; i < n; i++)
            {
                if (nCur - i - 1 >= 0)
                {
                    lstKnives[nCur - i - 1].SetTrigger("hide");
                }
            }

            nCur -= n;
            if (nCur < 0)
            {
                nCur = 0;
            }
        }
    }
}
