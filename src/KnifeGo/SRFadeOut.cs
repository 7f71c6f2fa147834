/*
 * Waits fDelay seconds, lerps the sprite's alpha to zero over fFadeTime seconds, then destroys the
 * object. Nothing runs until InitMe is called, and calling it again restarts the delay from
 * whatever colour the sprite has by then.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo
{
    /// <summary>
    /// Fades its SpriteRenderer out, then removes its object.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SRFadeOut : MonoBehaviour
    {
        public float fDelay = 1f;
        public float fFadeTime = 1f;

        public void InitMe()
        {
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        IEnumerator FadeOut()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            Color from = sr.color;
            Color to = from;
            to.a = 0f;
            yield return new WaitForSeconds(fDelay);
            float dt = 0f;
            while (dt < fFadeTime)
            {
                dt += Time.deltaTime;
                sr.color = Color.Lerp(from, to, dt / fFadeTime);
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
