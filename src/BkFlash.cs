/*
 * Flashes a sprite: shows the object, fades its colour from colorStart toward colorEnd over 0.2 s,
 * then hides it; calling PlayFlash again restarts the fade from the beginning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BkFlash : MonoBehaviour
{
    public Color colorStart;
    public Color colorEnd;
    SpriteRenderer clsSpriteRenderer;
    private void Awake()
    {
        clsSpriteRenderer = GetComponent<SpriteRenderer>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayFlash()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        StartCoroutine(DoFlash(0.2f));
    }

    IEnumerator DoFlash(float t)
    {
        float dt = 0;
        while (dt < t)
        {
            // dt/t climbs from 0 toward 1, and the object hides as soon as dt reaches t, before
            // any frame shows exactly colorEnd.
            clsSpriteRenderer.color = Color.Lerp(colorStart, colorEnd, dt / t);
            dt += Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
