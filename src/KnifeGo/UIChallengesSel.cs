/*
 * Loads the challenge list into the scroll view before the base in animation, so the entries are
 * filled when the screen appears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIChallengesSel : AniUI
    {
        public ScrollChallenges clsScrollChallenges;

        protected override void OnAniIn(Action cb)
        {
            clsScrollChallenges.LoadData();

            base.OnAniIn(cb);
        }

        protected override void OnAniOut(Action cb)
        {
            base.OnAniOut(cb);
        }

        public override void OnShowMe(AniUITag uitag, Action cb = null)
        {
            base.OnShowMe(uitag, cb);
        }
    }
}
