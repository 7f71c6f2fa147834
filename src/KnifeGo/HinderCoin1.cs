/*
 * Coin obstacle that adds nothing to HinderBase's initialisation.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HinderCoin1 : HinderBase
    {

        public override void InitMe()
        {
            base.InitMe();
        }

    }

}
