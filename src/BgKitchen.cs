/*
 * Kitchen background whose shakes spin each Rigidbody2D in lstRig2Ds by a random torque in a
 * random direction. Small shakes use 1 to 3 and big ones 8 to 12. Stopping leaves the bodies
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class BgKitchen : BgBase {

    public List<Rigidbody2D> lstRig2Ds;

    void Start() {
    }


    public override void OnShakeSmall() {

        lstRig2Ds.ForEach(item => {

            float f = Random.Range(1f, 3f);

            // Int Random.Range excludes its upper bound, so this yields 0 or 1, a coin flip for
            // the sign of the torque.
            if (Random.Range(0, 2) == 0) {
                item.AddTorque(f);
            } else {
                item.AddTorque(-f);
            }
        });

        base.OnShakeSmall();
    }

    public override void OnShakeBig() {

        lstRig2Ds.ForEach(item => {

            float f = Random.Range(8f, 12f);

            if (Random.Range(0, 2) == 0) {
                item.AddTorque(f);
            } else {
                item.AddTorque(-f);
            }
        });

        base.OnShakeBig();
    }

    public override void OnShakeStop() {

        lstRig2Ds.ForEach(item => {


        });

        base.OnShakeStop();
    }

}
