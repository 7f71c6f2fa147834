/*
 * Controls one thrown knife and what happens when it hits something. InitMe resets a pooled knife,
 * FadeIn glides and fades it into place, and ThrowKnife adds a continuous-detection Rigidbody2D
 * and pushes it along its local up axis. Trigger contacts are routed by layer. Obstacles are
 * hidden and reported to GameManager by type, and another knife makes it bounce off. On the
 * circle, GameManager decides whether it sticks, and a skill explodes any knife other than the
 * current one. KnifeFly, KnifeBump and KnifeExplosion detach a knife and throw it loose with
 * random spin.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 小刀类。
/// </summary>
namespace KnifeGo
{
    public class Knife : MonoBehaviour
    {

        [Header("Variables")]
        public int nID;                                 //飞刀id
        public PolygonCollider2D bladeCol;              //刀刃碰撞体
        public PolygonCollider2D handleCol;             //刀柄碰撞体
        /// <summary>
        /// ThrowKnife or the knock-off methods add this body, and RemoveRig destroys it and sets it
        /// to null.
        /// </summary>
        private Rigidbody2D knifeRig;                   //刀的刚体组件
        private SpriteRenderer knifeSprite;
        /// <summary>
        /// A separate object that SetKnifeFX attaches and ClearKnifeFX destroys.
        /// </summary>
        private KnifeFX clsKnifeFX;

        /// <summary>
        /// KnifeFly divides this by 2 and KnifeBounce by 4.
        /// </summary>
        private float knifeForce = 15f;                 //用力

        /// <summary>
        /// 飞刀炸飞。
        /// </summary>
        public void KnifeFly()
        {
            // Leaving the parent means the knife stops following the circle's transform.
            transform.parent = null;                    //刀脱离表盘
            //刀与标靶的碰撞体关闭。以后其他碰撞要用bladeCol里的PolygonCollider2D组件。
            bladeCol.enabled = false;
            handleCol.enabled = false;

            //添加刚体组件。
            knifeRig = gameObject.GetComponent<Rigidbody2D>();
            // Reuses a body if the knife still has one.
            if (knifeRig == null)
                knifeRig = gameObject.AddComponent<Rigidbody2D>();
            knifeRig.mass = 0.01f;
            knifeRig.angularDrag = 0;
            knifeRig.bodyType = RigidbodyType2D.Dynamic;
            knifeRig.simulated = true;
            // Zeroing the velocity drops motion left over from the throw, so only the random push
            // below applies.
            knifeRig.velocity = Vector2.zero;

            //刀容易成功的定位於直接甩的力量，还有旋转的力量。
            Vector2 direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // For example, direction (1, -0.5) gives a force of (7.5, -3.75) at knifeForce 15.
            knifeRig.AddForce(direction * knifeForce / 2f);
            // A coin flip picks clockwise or counter-clockwise spin of the same size.
            if (Random.Range(0, 2) == 0)
                knifeRig.AddTorque(500);
            else
                knifeRig.AddTorque(-500);
        }

        /// <summary>
        /// 前進的那把刀被擋住了。
        /// </summary>
        public void KnifeBump()
        {
            GameManager.Inst.PlaySnd(11);

            transform.parent = null;                    //刀脱离表盘
            //刀与标靶的碰撞体关闭。以后其他碰撞要用bladeCol里的PolygonCollider2D组件。
            bladeCol.enabled = false;
            handleCol.enabled = false;

            //添加刚体组件。
            knifeRig = gameObject.GetComponent<Rigidbody2D>();
            if (knifeRig == null)
                knifeRig = gameObject.AddComponent<Rigidbody2D>();
            knifeRig.mass = 0.01f;
            knifeRig.angularDrag = 0;
            knifeRig.bodyType = RigidbodyType2D.Dynamic;
            knifeRig.simulated = true;
            knifeRig.velocity = Vector2.zero;

            // Unlike KnifeFly, the push is straight up with a fixed strength of 5; the random spin
            // is the same.
            knifeRig.AddForce(Vector2.up * 5f);
            if (Random.Range(0, 2) == 0)
                knifeRig.AddTorque(500);
            else
                knifeRig.AddTorque(-500);
        }

        /// <summary>
        /// 飞刀爆炸。
        /// </summary>
        public void KnifeExplosion()
        {
            GameManager.Inst.PlaySnd(11);

            transform.parent = null;                    //刀脱离表盘
            // Shifts the knife one unit along negative world z before it flies off.
            transform.Translate(0f, 0f, -1f, Space.World);
            //刀与标靶的碰撞体关闭。以后其他碰撞要用bladeCol里的PolygonCollider2D组件。
            bladeCol.enabled = false;
            handleCol.enabled = false;

            //添加刚体组件。
            knifeRig = gameObject.GetComponent<Rigidbody2D>();
            if (knifeRig == null)
                knifeRig = gameObject.AddComponent<Rigidbody2D>();
            knifeRig.mass = 0.01f;
            knifeRig.angularDrag = 0;
            knifeRig.bodyType = RigidbodyType2D.Dynamic;
            knifeRig.simulated = true;
            knifeRig.velocity = Vector2.zero;

            //刀容易成功的定位於直接甩的力量，还有旋转的力量。
            Vector2 direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // The force is direction times 5, a smaller scale than KnifeFly's 7.5.
            knifeRig.AddForce(direction * 5f);
            if (Random.Range(0, 2) == 0)
                knifeRig.AddTorque(500);
            else
                knifeRig.AddTorque(-500);
        }

        /// <summary>
        /// 刀彈開。
        /// </summary>
        private void KnifeBounce(Vector3 pos)
        {
            // The blade collider is the guard. Turning it off below makes later knife or circle
            // contacts in the same flight do nothing.
            if (bladeCol.enabled)
            {
                // The bounce points downward with a small sideways spread. For example, dir (0.2,
                // -1) times 15/4 gives a force of (0.75, -3.75).
                Vector2 dir = new Vector2(Random.Range(-0.5f, 0.5f), -1f);
                bladeCol.enabled = false;
                handleCol.enabled = false;

                // GameManager is told only when there is a body to knock back. The colliders are
                // disabled either way.
                if (knifeRig != null)
                {
                    knifeRig.velocity = Vector2.zero;
                    knifeRig.AddForce(dir * knifeForce / 4f);

                    if (Random.Range(0, 2) == 0)
                        knifeRig.AddTorque(800);
                    else
                        knifeRig.AddTorque(-800);
                    GameManager.Inst.KnifeOnKnife(this, pos);
                    // The body is removed after 2 seconds. If the knife is pooled first,
                    // AddKnifeToLib cancels this pending call.
                    Invoke("RemoveRig", 2f);
                }
            }
        }

        /// <summary>
        /// 移除飞刀的rig。
        /// </summary>
        public void RemoveRig()
        {
            if (knifeRig != null)
            {
                Destroy(knifeRig);
                knifeRig = null;
            }
        }

        /// <summary>
        /// 碰到表盘。
        /// </summary>
        /// <param name="p">表盘。</param>
        private void InCircle(Transform p)
        {
            // Switches from the blade collider to the handle collider. With the blade off,
            // repeated circle contacts are ignored.
            if (bladeCol.enabled)
            {
                bladeCol.enabled = false;
                handleCol.enabled = true;
                // The stuck position is 1.4 units below the Knives transform and keeps the knife's
                // x and z. For example, Knives at y 2.0 gives y 0.6.
                float y = p.position.y - 1.4f;
                Vector3 v3TarPos = new Vector3(transform.position.x, y, transform.position.z);
                bool bRet = GameManager.Inst.KnifeOnCircle(this, v3TarPos, transform.position, transform.rotation);
                // When GameManager returns false, the knife is fixed here: the body is removed, it
                // snaps to the target, its rotation is reset and it is parented to Knives, so it
                // follows that transform. When it returns true, nothing more is done here.
                if (!bRet)
                {
                    RemoveRig();
                    transform.position = v3TarPos;
                    transform.rotation = Quaternion.identity;
                    transform.SetParent(p);
                }
            }
        }

        IEnumerator FlyUp(float t)
        {
            float dt = 0f;
            float tdt = 0f;
            while (dt < t)
            {
                tdt = Time.deltaTime;
                transform.Translate(0f, 3f * dt, 0f);
                dt += tdt;
                yield return null;
            }
        }

        #region Knife Alone

        /// <summary>
        /// 初始化飞刀。
        /// </summary>
        public void InitMe()
        {
            // Puts the knife back in its throwable state: blade collider on, handle collider off,
            // no body and no effect.
            bladeCol.enabled = true;
            handleCol.enabled = false;
            RemoveRig();
            ClearKnifeFX();
        }

        /// <summary>
        /// 降臨。
        /// </summary>
        /// <param name="fpos">开始降落的位置。</param>
        /// <param name="tpos">准备降落的位置。</param>
        public void FadeIn(Vector3 fpos, Vector3 tpos, float t)
        {
            if (knifeSprite == null)
            {
                knifeSprite = GetComponent<SpriteRenderer>();
            }

            // Stops any running fade before restarting from fpos.
            StopAllCoroutines();
            transform.position = fpos;
            StartCoroutine(DoFadeIn(fpos, tpos, t));
        }

        IEnumerator DoFadeIn(Vector3 fpos, Vector3 tpos, float t)
        {
            float dt = 0f;
            Color c = new Color(1f, 1f, 1f, 0);
            knifeSprite.color = c;
            while (dt < t)
            {
                dt += Time.deltaTime;
                // Position and alpha use the same progress dt/t, so they finish together. Lerp
                // clamps a last frame that overshoots 1, and the lines after the loop set the
                // exact end values.
                transform.position = Vector3.Lerp(fpos, tpos, dt / t);
                knifeSprite.color = Color.Lerp(c, Color.white, dt / t);
                yield return null;
            }
            transform.position = tpos;
            knifeSprite.color = Color.white;
        }

        /// <summary>
        /// 飞刀射出。
        /// </summary>
        /// <param name="force">射出的力量</param>
        public void ThrowKnife(float force)
        {
            // Ends any fade still running, so it cannot keep moving the knife after launch, and
            // forces full opacity.
            StopAllCoroutines();
            if (knifeSprite == null)
            {
                knifeSprite = GetComponent<SpriteRenderer>();
            }
            knifeSprite.color = Color.white;

            // Uses the cached body, or adds one when RemoveRig has cleared it.
            if (knifeRig == null)
                knifeRig = gameObject.AddComponent<Rigidbody2D>();
            knifeRig.mass = 0.01f;
            knifeRig.angularDrag = 0;
            knifeRig.bodyType = RigidbodyType2D.Dynamic;
            // Continuous detection stops a fast knife from skipping through thin colliders between
            // physics steps.
            knifeRig.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            knifeRig.simulated = true;
            // The force follows the knife's local up, so its rotation sets the throw direction.
            knifeRig.AddForce(transform.up * force);
        }

        #endregion

        #region Detect

        /// <summary>
        /// 碰撞触发。
        /// </summary>
        /// <param name="collision"></param>
        private void OnTriggerEnter2D(Collider2D collision)
        {

            // Layers are checked in this order: Hinder, Knife, Circle, Skill. Any other layer is
            // ignored.
            if (collision.gameObject.layer == LayerMask.NameToLayer("Hinder"))         //撞障碍物
            {
                OnColHinder(collision.GetComponent<HinderBase>());
            }
            else if (collision.gameObject.layer == LayerMask.NameToLayer("Knife"))     //撞别的刀
            {
                KnifeBounce(collision.transform.position);
            }
            else if (collision.gameObject.layer == LayerMask.NameToLayer("Circle"))   //碰到圓盤
            {
                // Passes the circle's child named Knives, which becomes the parent of a knife that
                // sticks.
                InCircle(collision.gameObject.transform.Find("Knives"));
            }
            else if (collision.gameObject.layer == LayerMask.NameToLayer("Skill"))   //碰到技能
            {
                // The knife currently being thrown is spared by skill hits.
                if (GameManager.Inst.clsCurKnife != this)
                {
                    KnifeExplosion();
                }
            }

        }

        /// <summary>
        /// 碰到障碍物。
        /// </summary>
        /// <param name="hb"></param>
        private void OnColHinder(HinderBase hb)
        {
            // If the Hinder object has no HinderBase, hb is null and no branch matches. In each
            // branch, the activeSelf check stops a second contact from reporting the same obstacle
            // twice.
            if (hb is HinderApple)
            {
                if (hb.gameObject.activeSelf)
                {
                    hb.gameObject.SetActive(false);
                    GameManager.Inst.KnifeOnApple(hb.transform.position);
                }
            }
            else if (hb is HinderCoin1)
            {
                if (hb.gameObject.activeSelf)
                {
                    hb.gameObject.SetActive(false);
                    GameManager.Inst.KnifeOnCoin_1(hb.transform.position);
                }
            }
            else if (hb is HinderPoison)
            {
                if (hb.gameObject.activeSelf)
                {
                    hb.gameObject.SetActive(false);
                    GameManager.Inst.KnifeOnPoison(this, hb.transform.position);
                }
            }
            else if (hb is HinderTimerScale)
            {
                if (hb.gameObject.activeSelf)
                {
                    // Hiding the obstacle before reporting it stops any further trigger contact
                    // with it.
                    hb.gameObject.SetActive(false);
                    GameManager.Inst.KnifeOnTimeScale(this, hb.transform.position);
                }
            }
            else if (hb is HinderGrenade)
            {
                if (hb.gameObject.activeSelf)
                {
                    HinderGrenade clsHG = hb as HinderGrenade;
                    // The grenade is not hidden here, because DoExplosion guards itself and hides
                    // the grenade.
                    clsHG.DoExplosion();
                }
            }
            else if (hb is HinderSnow)
            {
                if (hb.gameObject.activeSelf)
                {
                    hb.gameObject.SetActive(false);
                    GameManager.Inst.KnifeOnSnow(this, hb.transform.position);
                }
            }
        }

        #endregion

        #region KnifeFX

        /// <summary>
        /// Keeps the first effect given and ignores a later fx while one is held. The held effect
        /// is still re-initialised onto this knife either way.
        /// </summary>
        public void SetKnifeFX(KnifeFX fx)
        {
            if (clsKnifeFX == null)
            {
                clsKnifeFX = fx;
            }
            clsKnifeFX.InitMe(this.transform);
        }

        private void ClearKnifeFX()
        {//飞刀的特效和飞刀并非绑定。
            if (clsKnifeFX != null)
            {
                // The effect is destroyed rather than pooled, so SetKnifeFX must be called again
                // after InitMe.
                Destroy(clsKnifeFX.gameObject);
                clsKnifeFX = null;
            }
        }

        public KnifeFX GetKnifeFX()
        {
            return clsKnifeFX;
        }
        #endregion
    }
}
