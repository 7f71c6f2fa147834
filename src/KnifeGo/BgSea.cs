/*
 * Background that fires a random trigger on each animator in lstAnis, both when enabled and on
 * either shake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo {
	public class BgSea : BgBase {
		public List<Animator> lstAnis;

		void OnEnable() {
			RandomSeaGrassAni();
		}

		public override void OnShakeSmall() {
			RandomSeaGrassAni();
			base.OnShakeSmall();
		}

		public override void OnShakeBig() {
			RandomSeaGrassAni();
			base.OnShakeBig();
		}

		void RandomSeaGrassAni() {
			lstAnis.ForEach((item) => {
				// Integer Random.Range excludes its upper bound, so the trigger is RunAni0 through
				// RunAni6.
				item.SetTrigger("RunAni" + Random.Range(0, 7));
			});
		}
	}
}
