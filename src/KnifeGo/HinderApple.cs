/*
 * Apple obstacle that adds nothing to HinderBase's initialisation.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HinderApple : HinderBase
    {

        public override void InitMe()
        {
            base.InitMe();
        }

    }
}
