/*
 * Snow obstacle that adds nothing to HinderBase's initialisation.
 */
using UnityEngine;

namespace KnifeGo
{
    public class HinderSnow : HinderBase
    {

        public override void InitMe()
        {
            base.InitMe();
        }

    }
}
