/*
 * Spreads a health value over heart icons at two points per heart. The hearts animate only when
 * the maximum is unchanged and the value changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo{
	public class IconHearts : MonoBehaviour {
		public List<IconHeart> lstIconHearts;

		int nMax;
		int nCur;

		public void SetHeart(int cv, int mv) {
			bool playani = false;
			if (nMax == mv && nCur != cv) {
				playani = true;
			}
			nMax = mv;
			nCur = cv;
			int t = nCur;
			int p = 0;
			for (int i = 0; i < lstIconHearts.Count; i++) {
				p = lstIconHearts.Count - 1 - i;
				// Icons 0 to (nMax-1)/2 are used, filled from the highest down: with 6 icons, nMax
				// 5 and cv 3, icon 2 is full, 1 half, 0 empty and 3 to 5 hidden.
				if (p <= (nMax-1) / 2) {
					if (t > 2) {
						lstIconHearts[p].SetVal(2, playani);
						t -= 2;
					} else if (t > 0) {
						lstIconHearts[p].SetVal(t, playani);
						t = 0;
					} else {
						lstIconHearts[p].SetVal(0, playani);
					}
				} else {
					lstIconHearts[p].SetVal(-1, false);
				}
			}
		}
	}
}
