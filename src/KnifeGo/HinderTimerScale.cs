/*
 * Time-scale obstacle that adds nothing to HinderBase's initialisation.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HinderTimerScale : HinderBase
    {

        public override void InitMe()
        {
            base.InitMe();
        }

    }
}
