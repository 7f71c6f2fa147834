/*
 * Base obstacle for the apple, coin, poison, time-scale, snow and grenade types. InitMe
 * reactivates a pooled obstacle, and DoFly detaches it and throws it with a random push and spin.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HinderBase : MonoBehaviour
    {
        public int nID;
        private Rigidbody2D appleRig;
        public float appleForce = 250f;

        public virtual void InitMe()
        {
            // Destroys the body left by an earlier DoFly, so a reused obstacle stops being
            // simulated.
            if (appleRig != null)
                Destroy(appleRig);
            gameObject.SetActive(true);
        }

        public virtual void DoFly()
        {
            transform.parent = null;
            appleRig = gameObject.GetComponent<Rigidbody2D>();
            if (appleRig == null)
                appleRig = gameObject.AddComponent<Rigidbody2D>();
            appleRig.velocity = Vector2.zero;
            // Each axis is drawn from -1 to 1, so the strength varies with direction. For example,
            // (0.5, -1) gives a force of (125, -250) at the default appleForce.
            Vector2 direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            appleRig.AddForce(direction * appleForce);
            if (Random.Range(0, 2) == 0)
                appleRig.AddTorque(500);
            else
                appleRig.AddTorque(-500);

        }
    }
}
