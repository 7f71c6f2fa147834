/*
 * Serializable record for one knife offered for tomatoes: its id, sprite, two comment strings and
 * cost.
 */
using UnityEngine;
using System;

namespace KnifeGo
{
    [Serializable]
    public class CShopTomato
    {
        public int nKnifeID;
        public Sprite sptKnife; 
        public string sEnComment;
        public string sCnComment;

        public int nNeedTomato;
    }
}
