/*
 * Grenade obstacle that explodes once per use. DoExplosion, guarded by a flag, spawns a random
 * explosion prefab under the grenade's parent, plays the sound, hides the grenade and reports its
 * position to GameManager. A Skill-layer contact schedules that explosion 0.3 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class HinderGrenade : HinderBase
    {
        public List<GameObject> preExplosions;
        /// <summary>
        /// InitMe clears this, so a pooled grenade can explode again.
        /// </summary>
        private bool bIsExplosioned = false;

        public override void InitMe()
        {
            bIsExplosioned = false;
            base.InitMe();
        }

        /// <summary>
        /// 開始爆炸。
        /// </summary>
        public void DoExplosion()
        {
            if (!bIsExplosioned)
            {
                bIsExplosioned = true;
                OnExplosion();
            }
        }

        private void OnExplosion()
        {
            // Picks uniformly from preExplosions, because the integer Random.Range excludes its
            // upper bound. The list must hold at least one prefab.
            GameObject g = Instantiate(preExplosions[Random.Range(0, preExplosions.Count)],
                new Vector3(0, 0, -1f), Quaternion.identity);
            g.transform.parent = this.transform.parent;
            GameManager.Inst.PlaySndExplosion();
            gameObject.SetActive(false);
            // The transform still holds the grenade's place after it is deactivated, so this
            // position is valid.
            GameManager.Inst.KnifeOnGrenade(transform.position);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Skill"))
            {
                // InitMe clears the flag and CancelInvoke drops any pending call. Repeated Skill
                // contacts therefore restart the 0.3 second delay instead of stacking explosions.
                InitMe();
                CancelInvoke();
                Invoke("DoExplosion", 0.3f);
            }
        }
    }

}
