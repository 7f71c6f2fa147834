/*
 * Runs a skill that enables a polygon trigger for a short moment. Any collider on the "Knife"
 * layer that enters during that window, and has a Knife component, gets KnifeBump called on it.
 */
using UnityEngine;

namespace KnifeGo
{
    public class Bump : SkillBase
    {
        private PolygonCollider2D clsCol = null;

        /// <summary>
        /// Caches the collider before hiding the object, so InitMe must run before RunSkill uses
        /// clsCol. CancelInvoke drops any DisableSkill still pending from an earlier run.
        /// </summary>
        public override void InitMe()
        {
            clsCol = GetComponent<PolygonCollider2D>();
            gameObject.SetActive(false);
            CancelInvoke();
            base.InitMe();
        }

        public override void ShowMe()
        {
            base.ShowMe();
        }

        public override void HideMe()
        {
            base.HideMe();
        }

        public override void RunSkill()
        {
            clsCol.enabled = true;
            // The trigger stays enabled for 0.03 seconds, then DisableSkill turns it off. A second
            // RunSkill inside that window queues a second DisableSkill.
            Invoke("DisableSkill", 0.03f);
            base.RunSkill();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Knife"))
            {
                Knife k = collision.GetComponent<Knife>();
                if (k != null)
                {
                    k.KnifeBump();
                }
            }
        }

        private void DisableSkill()
        {
            clsCol.enabled = false;
        }
    }
}
