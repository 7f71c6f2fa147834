/*
 * Sea background that restarts each of its grass animators with a random trigger whenever it is
 * enabled or shaken.
 */
using System.Collections.Generic;
using UnityEngine;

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

    private void RandomSeaGrassAni() {

        lstAnis.ForEach(item0 => {
            // Int Random.Range excludes 7, so trigger names run from RunAni0 to RunAni6, and each
            // animator must define all seven.
            item0.SetTrigger("RunAni" + Random.Range(0, 7));
        });
    }

}
