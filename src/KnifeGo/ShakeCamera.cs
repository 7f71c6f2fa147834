/*
 * Offsets the local position by a random point within radius fAmount each frame for t seconds,
 * then puts the transform back. bShaking keeps the saved origin while a shake runs, so a second
 * DoShake mid-shake does not take a jittered position as home.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo
{
    /// <summary>
    /// Shakes its camera around where it stands.
    /// </summary>
    public class ShakeCamera : MonoBehaviour
    {
        public float fAmount = 0.1f;

        private bool bShaking;
        private Vector3 v3Origin;

        public void DoShake(float t)
        {
            if (!bShaking)
            {
                v3Origin = transform.localPosition;
            }
            StopAllCoroutines();
            StartCoroutine(Shake(t));
        }

        IEnumerator Shake(float t)
        {
            bShaking = true;
            float dt = 0f;
            while (dt < t)
            {
                transform.localPosition = v3Origin + Random.insideUnitSphere * fAmount;
                dt += Time.deltaTime;
                yield return null;
            }
            transform.localPosition = v3Origin;
            bShaking = false;
        }
    }
}
