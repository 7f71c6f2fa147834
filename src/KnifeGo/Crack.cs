/*
 * Places one crack sprite with a random image, taken from lstLastCrack when last is true and from
 * lstCrack otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class Crack : MonoBehaviour
    {
        public List<Sprite> lstCrack;
        public List<Sprite> lstLastCrack;
        SpriteRenderer clsSprite;
        public void InitMe(Vector3 pos, Quaternion rot, bool last)
        {
            // Caches the renderer on the first call, since InitMe runs right after Instantiate.
            if (clsSprite == null)
            {
                clsSprite = GetComponent<SpriteRenderer>();
            }
            transform.position = pos;
            transform.rotation = rot;
            if (last)
            {
                clsSprite.sprite = lstLastCrack[Random.Range(0, lstLastCrack.Count)];
            }
            else
            {
                clsSprite.sprite = lstCrack[Random.Range(0, lstCrack.Count)];
            }
        }
    }

}
