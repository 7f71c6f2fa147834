/*
 * Row of knife icons used as a counter. InitMe shows the first n in the active colour and hides
 * the rest. Each SubIconKnife greys out the last one still active and reports whether any remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class IconKnives : MonoBehaviour {
		public Color iconActive, iconDeactive;

		private enum IconState {
			Disable = 0,
			DeActive,
			Active
		}

		public List<Image> lstIconKnives;

		/// <summary>
		/// Indexes of icons still active, in ascending order, so the last entry is the next to grey
		/// out. InitMe creates it and must run before SubIconKnife.
		/// </summary>
		List<int> lstActiveKnives;

		void Awake() {
		}

		// Use this for initialization
		void Start() {
		}

		// Update is called once per frame
		void Update() {
		}

		public void InitMe(int n) {
			if(lstActiveKnives == null) {
				lstActiveKnives = new List<int>();
			}
			// With n above the icon count every icon is active; with n of zero or less all are
			// hidden.
			lstActiveKnives.Clear();
			for (int i = 0; i < lstIconKnives.Count; i++) { 
				if(i < n) {
					SetIconActive(i, IconState.Active);
					lstActiveKnives.Add(i);
				} else {
					SetIconActive(i, IconState.Disable);
				}
			}
		}

		void SetIconActive(int idx, IconState st) {
			switch (st) {
				case IconState.Active:
					lstIconKnives[idx].color = iconActive;
					lstIconKnives[idx].gameObject.SetActive(true);
					break;
				case IconState.DeActive:
					lstIconKnives[idx].color = iconDeactive;
					lstIconKnives[idx].gameObject.SetActive(true);
					break;
				default:
					lstIconKnives[idx].gameObject.SetActive(false);
					break;
			}
		}

		public bool SubIconKnife() {
			if (lstActiveKnives.Count > 0) {
				int idx = lstActiveKnives[lstActiveKnives.Count - 1];
				SetIconActive(idx, IconState.DeActive);
				lstActiveKnives.RemoveAt(lstActiveKnives.Count - 1);
				// Returns false when this call used up the last active icon or none were left, and
				// true while any stay active.
				if (lstActiveKnives.Count == 0) {
					return false;
				} else {
					return  true;
				}
			} else {
				return false;
			}
		}
	}
}
