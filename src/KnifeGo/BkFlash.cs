/*
 * Plays a brief full-sprite flash that fades to colorEnd and then hides itself, optionally with a
 * colored lightning line and a sound. Calling PlayFlash again cancels the running fade and starts
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class BkFlash : MonoBehaviour
    {
        public Color colorStart;
        public Color colorEnd;

        public LineRenderer clsLightning;
        public Color colorDarkStart;
        public List<Gradient> lstLightningColor;

        SpriteRenderer clsSpriteRenderer;
        void Awake()
        {
            clsSpriteRenderer = GetComponent<SpriteRenderer>();
            clsLightning.gameObject.SetActive(false);
        }
        public void PlayFlash(float t = 0.2f, bool showlightning = false, int lcidx = 0)
        {
            // Stops a running fade so two coroutines never fight over the color or hide the object
            // early.
            StopAllCoroutines();

            gameObject.SetActive(true);
            if (showlightning)
            {
                clsLightning.colorGradient = lstLightningColor[lcidx];
                clsLightning.gameObject.SetActive(true);
                GameManager.Inst.PlaySnd(45);
                StartCoroutine(DoFlash(t, colorDarkStart));
            }
            else
            {
                StartCoroutine(DoFlash(t, colorStart));
            }
        }
        IEnumerator DoFlash(float t, Color sc)
        {
            float dt = 0;
            while (dt < t)
            {
                // The fade is linear: with t = 0.2, at 0.1 s the color is halfway from the start
                // color to colorEnd.
                clsSpriteRenderer.color = Color.Lerp(sc, colorEnd, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }
            clsLightning.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
