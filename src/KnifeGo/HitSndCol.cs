/*
 * Plays the circle-hit sound whenever a collider on the Knife layer enters this trigger.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HitSndCol : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Knife"))
            {
                GameManager.Inst.PlayHitCircleSnd();
            }
        }
    }

}
