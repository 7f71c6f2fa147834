/*
 * Tints boss body parts by index from a color array, stopping at whichever list is shorter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class BossAvatar : MonoBehaviour
    {
        public List<SpriteRenderer> lstBodyParts;
        public void SetKeyColor(Color[] cs)
        {
            for (int i = 0; i < lstBodyParts.Count && i < cs.Length; i++)
                lstBodyParts[i].color = cs[i];
        }
    }
}
