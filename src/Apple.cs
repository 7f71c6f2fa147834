/*
 * Detaches an apple and flings it with a random push and spin, then readies it for reuse: AppleFly
 * adds a physics body if missing, and InitMe removes that body and reactivates the object.
 */
using UnityEngine;

// 是一个可发射的分类。
public class Apple : MonoBehaviour
{
    public int nID;

    Rigidbody2D appleRig;
    public float appleForce = 250;
    public void AppleFly()
    {
        transform.parent = null;
        appleRig = gameObject.GetComponent<Rigidbody2D>();
        if (appleRig == null)
        {
            appleRig = gameObject.AddComponent<Rigidbody2D>();
        }
        appleRig.velocity = Vector2.zero;
        // Each axis lies in [-1, 1], so the push strength varies too, up to about 354 when
        // appleForce is 250.
        Vector2 v = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        appleRig.AddForce(v * appleForce);
        if (Random.Range(0, 2) == 0)
        {
            appleRig.AddTorque(500);
        }
        else
        {
            appleRig.AddTorque(-500);
        }
    }
    public void InitMe()
    {
        if (appleRig != null)
        {
            Destroy(appleRig);
        }
        gameObject.SetActive(true);
    }
}
