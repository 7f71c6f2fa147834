/*
 * Credits the coin value to the saved apple count as soon as the coin spawns, then animates it
 * with two chained iTween moves. First it bursts to a random point in a ring, then it flies to the
 * target, and only then does it refresh the displayed count and destroy itself.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo
{
    public class Coin3D : MonoBehaviour
    {
        public iTween.EaseType ExpoEaseType = iTween.EaseType.easeOutExpo;
        public iTween.EaseType FlyEaseType = iTween.EaseType.easeOutQuad;
        public float fExpoSpeed = 50f;
        public float fFlySpeed = 10f;
        public float fMinR = 1f;
        public float fMaxR = 2f;

        public int CoinValue = 1;
        Vector3 v3Target;
        public void InitMe(Vector3 fpos, Vector3 tpos)
        {
            nCurTomatoCnt = GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple;
            GameManager.Inst.AddTomatoOnlyData(CoinValue, false);
            transform.position = fpos;
            transform.localScale = Vector3.one;
            v3Target = tpos;


            // v2 lies inside a disc of radius fMaxR, so the end point is fMinR plus that distance
            // from the origin. Example: fMinR 1, fMaxR 2, |v2| 0.5 gives a distance of 1.5; the
            // result is an absolute position, not an offset from fpos.
            Vector2 v2 = Random.insideUnitCircle * fMaxR;
            Vector2 endPos = v2.normalized * (fMinR + v2.magnitude);

            Vector3 endPos3D = new Vector3(endPos.x, endPos.y, -2f);

            Expo(endPos3D);
        }

        void Expo(Vector3 to)
        {
            Hashtable ht = new Hashtable();
            ht.Add("position", to);
            // iTween calls OnExpoEnd by name on this object; renaming that method breaks the
            // chain.
            ht.Add("oncomplete", "OnExpoEnd");
            ht.Add("easetype", ExpoEaseType);
            ht.Add("speed", fExpoSpeed);
            ht.Add("oncompletetarget", gameObject);
            iTween.MoveTo(gameObject, ht);
        }

        void OnExpoEnd()
        {
            Fly(v3Target);
        }
        int nCurTomatoCnt = 0;
        void Fly(Vector3 to)
        {
            Hashtable ht = new Hashtable();
            ht.Add("position", to);
            ht.Add("oncomplete", "OnFlyEnd");
            ht.Add("easetype", FlyEaseType);
            ht.Add("speed", fFlySpeed);
            ht.Add("oncompletetarget", gameObject);
            iTween.MoveTo(gameObject, ht);
        }

        void OnFlyEnd()
        {
            // The data was already added in InitMe; this refreshes only the displayed count, when
            // the coin arrives.
            GameManager.Inst.UpdateTomatoCnt(false);
            Destroy(gameObject);
        }


    }

}
