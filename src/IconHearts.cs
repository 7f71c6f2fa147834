/*
 * Row of hearts where each heart holds two HP points. SetHeart shows the first (max-1)/2+1 hearts
 * of lstIconHearts and hides the rest. It fills the shown hearts from the highest index down.
 * Hearts animate only when the max is unchanged and the current value changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconHearts : MonoBehaviour {

    public List<IconHeart> lstIconHearts;

    private int nMax;
    private int nCur;

    public void SetHeart(int cv,int mv) {
        bool bStat = false;
        // A first setup or a change of max updates silently, without the trigger.
        if(nMax==mv && nCur!=cv) {
            bStat = true;
        }
        nMax = mv;
        nCur = cv;


        int tmpk = nCur;
        int tmpc = 0;
        for (int i = 0; i < lstIconHearts.Count; i++) {
            // Walks indices from last to first, e.g. max 6, current 3 with five hearts: indices 4
            // and 3 are hidden, then 2 is full, 1 half and 0 empty.
            tmpc = lstIconHearts.Count - 1 - i;

            if (tmpc <= (nMax-1)/2) {
                if (tmpk > 2) {
                    lstIconHearts[tmpc].SetVal(2, bStat);
                    tmpk -= 2;
                } else if (tmpk > 0) {
                    lstIconHearts[tmpc].SetVal(tmpk, bStat);
                    tmpk = 0;
                } else {
                    lstIconHearts[tmpc].SetVal(0, bStat);
                }
            } else {
                lstIconHearts[tmpc].SetVal(-1, false);
            }

        }
    }

}
