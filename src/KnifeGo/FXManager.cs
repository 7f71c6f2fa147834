/*
 * Runs the time-slow and snow power effects by changing Time.timeScale and tinting a background
 * mask sprite. Time-scale hits step nCurIdx up through paired levels, and snow hits tint the mask
 * cold. Each effect chains coroutines: deepen the tint over 0.3 s, snap to the target, wait a set
 * time, then ClearFX fades back to level 0. Every effect start calls StopAllCoroutines, which
 * cancels any pending chain, including a waiting ClearFX. nFXIdx records the level at which a
 * knife ring was last shown, and bLastThrow marks a pending last throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace KnifeGo
{
    public class FXManager : MonoBehaviour
    {
        /// <summary>
        /// Indexed together by nCurIdx, and index 0 is the normal state; lstSptBkColorMask needs at
        /// least as many entries as lstTimeScales, because nCurIdx is clamped only against
        /// lstTimeScales.
        /// </summary>
        public List<float> lstTimeScales;
        public List<Color> lstSptBkColorMask;

        public Color sptBkColorMaskDeep_Hot;

        public Color sptBkColorMask_Cold;
        public Color sptBkColorMaskDeep_Cold;

        public SpriteRenderer sptBkColorMask;


        public Transform transKnifeSpawn;
        public GameObject preKnifeFX;

        private int nCurIdx, nFXIdx;
        private bool bLastThrow;

        public GameObject objFXSnow;

        public float fSnowFxTime = 8f;
        public float fTimeScaleFxTime = 12f;
        public void InitMe()
        {
            Clear();
        }
        public void Clear()
        {
            nCurIdx = nFXIdx = 0;
            bLastThrow = false;
            objFXSnow.SetActive(false);
            StopAllCoroutines();
            Time.timeScale = lstTimeScales[nCurIdx];
            sptBkColorMask.color = lstSptBkColorMask[nCurIdx];
        }

        public void OnTimeScaleHit()
        {
            StopAllCoroutines();
            // The level is clamped to the last entry. Example: with 3 time scales, repeated hits
            // give levels 1, 2, 2.
            nCurIdx++;
            if (nCurIdx >= lstTimeScales.Count)
                nCurIdx = lstTimeScales.Count - 1;
            StartCoroutine(ColorDeep(0.3f, sptBkColorMaskDeep_Hot, () =>
            {
                // With t = 0 the fade loop never runs, so the new time scale and tint apply at
                // once.
                StartCoroutine(FadeInTimeScale(0f, () =>
                {
                    // The wait counts unscaled seconds, so a slowed Time.timeScale does not
                    // stretch the effect's length.
                    StartCoroutine(FXTimeDelay(fTimeScaleFxTime, ClearFX));
                }));

            }));
        }

        public void OnSnowHit()
        {
            StopAllCoroutines();
            objFXSnow.SetActive(true);


            GameManager.Inst.PlaySnd(GameManager.Inst.clsCircleSpin.transform, 38, 7f, 1f);

            StartCoroutine(ColorDeep(0.3f, sptBkColorMaskDeep_Cold, () =>
            {
                StartCoroutine(FadeInSnow(0f, sptBkColorMask_Cold, () =>
                {
                    StartCoroutine(FXTimeDelay(fSnowFxTime, ClearFX));
                }));
            }));
        }



        #region Cor
        /// <summary>
        /// Uses unscaled time, so the tint takes 0.3 real seconds whatever the current time scale.
        /// </summary>
        IEnumerator ColorDeep(float t, Color deep, System.Action cb)
        {
            float dt = 0f;
            Color cc = sptBkColorMask.color;
            while (dt < t)
            {
                sptBkColorMask.color = Color.Lerp(cc, deep, dt / t);
                dt += Time.unscaledDeltaTime;
                yield return null;
            }
            sptBkColorMask.color = deep;
            cb.Invoke();
        }
        /// <summary>
        /// Moves the time scale and tint from their current values toward level nCurIdx, then sets
        /// them exactly; ClearFX uses this with 0.2 s after setting the level to 0.
        /// </summary>
        IEnumerator FadeInTimeScale(float t, System.Action cb = null)
        {
            float dt = 0f;
            float fts = Time.timeScale;
            Color cc = sptBkColorMask.color;
            float rt = 0f;
            while (dt < t)
            {
                rt = dt / t;
                Time.timeScale = Mathf.Lerp(fts, lstTimeScales[nCurIdx], rt);
                sptBkColorMask.color = Color.Lerp(cc, lstSptBkColorMask[nCurIdx], rt);
                dt += Time.unscaledDeltaTime;
                yield return null;
            }
            sptBkColorMask.color = lstSptBkColorMask[nCurIdx];
            Time.timeScale = lstTimeScales[nCurIdx];
            if (cb != null)
            {
                cb.Invoke();
            }
        }


        IEnumerator FadeInSnow(float t, Color c, System.Action cb = null)
        {
            float dt = 0f;
            Color cc = sptBkColorMask.color;
            float rt = 0f;
            while (dt < t)
            {
                rt = dt / t;
                sptBkColorMask.color = Color.Lerp(cc, c, rt);
                dt += Time.deltaTime;
                yield return null;
            }
            sptBkColorMask.color = c;
            if (cb != null)
            {
                cb.Invoke();
            }
        }

        IEnumerator FXTimeDelay(float t, System.Action cb)
        {
            float dt = 0f;
            while (dt < t)
            {
                dt += Time.unscaledDeltaTime;
                yield return null;
            }
            cb.Invoke();
        }

        /// <summary>
        /// Resets both indexes, hides snow and restores the circle speed rate, then fades back to
        /// level 0 over 0.2 s.
        /// </summary>
        private void ClearFX()
        {
            nCurIdx = 0;
            nFXIdx = 0;
            objFXSnow.SetActive(false);
            GameManager.Inst.clsCircleSpin.ResetCircleSpinSpeedRate();
            StartCoroutine(FadeInTimeScale(0.2f, null));
        }

        /// <summary>
        /// Instant reset with no fade; CircleSpin.RotateStop calls it.
        /// </summary>
        public void ClearFXDirect()
        {
            nCurIdx = 0;
            nFXIdx = 0;
            objFXSnow.SetActive(false);
            sptBkColorMask.color = lstSptBkColorMask[nCurIdx];
            Time.timeScale = lstTimeScales[nCurIdx];
        }
        #endregion



        #region Knife Action

        public void OnSpawnKnife(Knife knife)
        {
            // Gives a ring only to the first knife spawned after the level rises. Example: the
            // first time-scale hit makes nCurIdx 1 while nFXIdx is 0, so the next knife gets a
            // ring and nFXIdx becomes 1; later knives get none until another hit.
            if (nFXIdx < nCurIdx)
            {
                nFXIdx = nCurIdx;
                GameObject go = GameObject.Instantiate(preKnifeFX, transform);
                KnifeFX kf = go.GetComponent<KnifeFX>();
                knife.SetKnifeFX(kf);
                kf.ShowRing();

                if (nCurIdx == 1)
                {
                    GameManager.Inst.PlaySnd(28);
                }
                else
                {
                    GameManager.Inst.PlaySnd(29);
                }
            }
        }

        public void OnCircleHit(Knife knife)
        {
            // When the last-throw knife hits the circle, the effect ends.
            if (bLastThrow)
            {
                bLastThrow = false;
                ClearFX();
            }
        }

        public void OnLastHit(Knife knife)
        {
            bLastThrow = false;
            ClearFX();
        }


        public void OnLastThrow(Knife knife)
        {
            bLastThrow = true;
            // Cancels any pending timed reset, so the effect stays until OnCircleHit, OnLastHit or
            // OnHinderHit ends it.
            StopAllCoroutines();
            KnifeFX kf = knife.GetKnifeFX();
            if (kf == null)
            {
                GameObject go = GameObject.Instantiate(preKnifeFX, transform);
                kf = go.GetComponent<KnifeFX>();
                knife.SetKnifeFX(kf);
            }
            kf.ShowLast();
            GameManager.Inst.PlaySnd(30);
        }

        /// <summary>
        /// Hitting a hinder ends the effect at once and hides that knife's FX.
        /// </summary>
        public void OnHinderHit(Knife knife)
        {
            ClearFX();
            KnifeFX kf = knife.GetKnifeFX();
            if (kf != null)
            {
                kf.HideFX();
            }
        }


        #endregion

    }

}
