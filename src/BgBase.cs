/*
 * Base background that InitMe shows by activating its object; the three shake hooks do nothing
 * here and are left for subclasses to override.
 */
using UnityEngine;

public class BgBase : MonoBehaviour {

    virtual public void InitMe() {
        gameObject.SetActive(true);
    }


    virtual public void OnShakeSmall() {

    }

    virtual public void OnShakeBig() {

    }

    virtual public void OnShakeStop() {

    }

}
