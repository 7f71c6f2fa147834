/*
 * Scales a portal in and out with coroutines. Its resting size is v3SrcScale times fZoom, where a
 * zoom input from 0 to 1 maps to 0.3 to 1.0. ShowMe grows it from zero over 0.5 seconds, and
 * UpdateMe follows new zoom values only while no zoom is running. HideMe shrinks and deactivates
 * it, SkipIn blows it up fifteen times before hiding it and calling back, and OnTouch makes it
 * pulse.
 */
using System.Collections;
using UnityEngine;

namespace KnifeGo
{

    public class SpinPortal : MonoBehaviour
    {

        public Vector3 v3SrcScale;
        /// <summary>
        /// True while ZoomTo runs, so UpdateMe does not fight the animation.
        /// </summary>
        private bool isZooming = false;

        		private float fZoom = 1.0f;

        public void ShowMe(float zoom)
        {
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            StopAllCoroutines();
			// For example, zoom 0.5 gives 0.3 + 0.35 = 0.65.
			fZoom = 0.3f + 0.7f * zoom;
            StartCoroutine(ZoomTo(Vector3.zero, v3SrcScale * fZoom, 0.5f));
        }

        IEnumerator ZoomTo(Vector3 frm, Vector3 to, float t, System.Action cb = null)
        {
            isZooming = true;
            float dt = 0f;
            transform.localScale = frm;
            while (dt < t)
            {
                // Lerp uses dt before the frame time is added, so the first frame shows frm
                // exactly, and the assignment after the loop lands exactly on to.
                transform.localScale = Vector3.Lerp(frm, to, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }
            transform.localScale = to;
            isZooming = false;
            if (cb != null) cb();
        }

        public void UpdateMe(float zoom)
        {
            if (!isZooming)
            {
			fZoom = 0.3f + 0.7f * zoom;
            transform.localScale = v3SrcScale * fZoom;
            }
        }

        public void HideMe()
        {
            if (gameObject.activeSelf)
            {
                StopAllCoroutines();
                // Shrinks from the current size, so a hide that interrupts a grow starts from
                // wherever the grow stopped.
                StartCoroutine(
                    ZoomTo(transform.localScale, Vector3.zero, 0.5f,
                    () =>
                    {
                        gameObject.SetActive(false);
                    })
                );
            }
        }

        /// <summary>
        /// Hide直接完成。不给时间了。
        /// </summary>
        public void HideMeDirect()
        {
            transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }

        public void SkipIn(System.Action cb)
        {
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(
                    ZoomTo(transform.localScale, v3SrcScale * 15f, 1.5f,
                    () =>
                    {
                        gameObject.SetActive(false);
                        // The portal is deactivated before the callback runs, and cb must not be
                        // null.
                        cb();
                    }
                  ));
        }

        public void OnTouch()
        {
            if (gameObject.activeSelf)
            {
                StopAllCoroutines();
                Vector3 v = v3SrcScale * fZoom;
                // Jumps to 1.5 times the resting size and eases back over 0.5 seconds.
                StartCoroutine(ZoomTo(v * 1.5f, v, 0.5f, null));
            }
        }

    }
}
