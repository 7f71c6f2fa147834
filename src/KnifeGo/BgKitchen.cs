/*
 * Background whose shake hooks spin each Rigidbody2D in lstRig2Ds with a random torque in a random
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo {
	public class BgKitchen : BgBase {
		public List<Rigidbody2D> lstRig2Ds;

		private void Start() {
		}

		public override void OnShakeSmall() {
			lstRig2Ds.ForEach((item) => {
				// Small shakes use a torque of 1 to 3 and big ones 8 to 12. Random.Range(0, 2)
				// returns 0 or 1, so either sign is equally likely.
				float pow = Random.Range(1.0f, 3.0f);
				if (Random.Range(0, 2) == 0) {
					item.AddTorque(pow);
				} else {
					item.AddTorque(-pow);
				}
			});
			base.OnShakeSmall();
		}

		public override void OnShakeBig() {
			lstRig2Ds.ForEach((item) => {
				float pow = Random.Range(8.0f, 12.0f);
				if (Random.Range(0, 2) == 0) {
					item.AddTorque(pow);
				} else {
					item.AddTorque(-pow);
				}
			});
			base.OnShakeBig();
		}

		public override void OnShakeStop() {
			lstRig2Ds.ForEach((item) => {
			});
			base.OnShakeStop();
		}

	}
}
