/*
 * Keeps an ad button's animator in step with whether a rewarded video is ready, polling twice a
 * second while enabled. A click starts the video only when the button is in its enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
	public class BtnAdsForCoin : MonoBehaviour {
		public Animator aniBtnAds;

		// Use this for initialization
		void Start() {

		}

		// Update is called once per frame
		void Update() {

		}

		void OnEnable() {
			// Cancelling first means re-enabling never stacks a second polling loop.
			this.CancelInvoke();
			this.InvokeRepeating("CheckAdsEnable", 0.0f, 0.5f);
		}

		void OnDisable() {
			this.CancelInvoke();
		}

		void CheckAdsEnable() {
			bool enable = SDKMgr.Inst.IsRewardVideoFilled();
			if (enable) {
				// A trigger is set only when the animator isn't already in the target state, so
				// repeated polls don't queue the same transition.
				if (!aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds_Enable")) {
					aniBtnAds.SetTrigger("OnEnable");
				}
			} else {
				if (!aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds")) { 
					aniBtnAds.SetTrigger("OnDisable");
				}
			}
		}

		public void OnAdsBtnClick(int coins) {
			if (aniBtnAds.GetCurrentAnimatorStateInfo(0).IsName("BtnAds_Enable")) {
				aniBtnAds.SetTrigger("OnDisable");
				SDKMgr.Inst.ShowVideoForCoinsFromShop(coins);
			}
		}
	}
}
