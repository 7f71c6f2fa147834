/*
 * Row of knife icons that counts remaining throws. InitMe lights the first n images, hides the
 * rest and stacks their indices. SubIconKnife pops the last index, dims that icon and reports
 * whether any lit ones remain. InitMe must run before SubIconKnife, which relies on the list it
 * creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconKnives : MonoBehaviour {

    public Color iconActive;
    public Color iconDeactive;

    public List<Image> lstIconKnives;

    private List<int> lstActiveKnives;

    /// <summary>
    /// Disable hides an icon, DeActive shows it dimmed as spent, and Active shows it lit.
    /// </summary>
    private enum IconState {
        Disable=0,
        DeActive,
        Active
    }


	
	void Awake () {
        
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void InitMe(int n) {

        // Created on the first InitMe and then cleared and reused.
        if (lstActiveKnives == null) {
            lstActiveKnives = new List<int>();
        }

        lstActiveKnives.Clear();

        for (int i=0;i< lstIconKnives.Count;i++) {
            // An n above the image count lights every icon, and an n of 0 or less lights none.
            if (i < n) {
                SetIconActive(i,IconState.Active);
                lstActiveKnives.Add(i);
            } else {
                SetIconActive(i,IconState.Disable);
            }
        }

    }

    private void SetIconActive(int idx, IconState st) {
        switch (st) {
            case IconState.Active:
                lstIconKnives[idx].color = iconActive;
                lstIconKnives[idx].gameObject.SetActive(true);
                break;
            case IconState.DeActive:
                lstIconKnives[idx].color = iconDeactive;
                lstIconKnives[idx].gameObject.SetActive(true);
                break;
            default: // disable
                lstIconKnives[idx].gameObject.SetActive(false);
                break;
        }
    }

    // returns whether active knives remain
    public bool SubIconKnife() {
        if (lstActiveKnives.Count > 0) {
            // Spends from the end, e.g. with 3 knives index 2 dims first, then 1, then 0.
            int k = lstActiveKnives[lstActiveKnives.Count - 1];
            SetIconActive(k, IconState.DeActive);
            lstActiveKnives.RemoveAt(lstActiveKnives.Count - 1);

            // Returns false when this call used the last lit knife, and also when none were left
            // to begin with.
            if (lstActiveKnives.Count == 0) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    
}
