/*
 * Makes an apple fly off under its own physics and later restores it for reuse. AppleFly detaches
 * it and pushes it with a random force and spin, and InitMe removes that physics body and shows it
 * again.
 */
using UnityEngine;

namespace KnifeGo
{
    public class Apple : MonoBehaviour
    {
        /// <summary>
        /// Prefab index; the pool files the apple under this key when it is returned.
        /// </summary>
        public int nID = 0;
        public float appleForce = 250;
        private Rigidbody2D appleRig;
        /// <summary>
        /// 苹果飞
        /// </summary>
        public void AppleFly()
        {
            transform.parent = null;
            appleRig = gameObject.GetComponent<Rigidbody2D>();
            if (appleRig == null)
            {
                appleRig = gameObject.AddComponent<Rigidbody2D>();
            }
            appleRig.velocity = Vector2.zero;
            Vector2 f = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            appleRig.AddForce(f * appleForce);
            if (Random.Range(0,2) == 0)
            {
                appleRig.AddTorque(500f);
            }else
            {
                appleRig.AddTorque(-500f);
            }
        }
        /// <summary>
        /// 苹果初始化
        /// </summary>
        public void InitMe()
        {
            if (appleRig != null)
            {
                Destroy(appleRig);
            }
            gameObject.SetActive(true);
        }
    }
}
