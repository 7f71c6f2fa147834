/*
 * Runs the shop screen with five tabs. Each showing refreshes the knife tag markers and opens a
 * tab: tab 2 the first time, afterwards the tab chosen last. Each tab change reorders the tab
 * objects and loads that tab's items into clsScrollShop.
 */
using KnifeGo.iAPClass;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class UIShop : AniUI
    {
        public List<RectTransform> lstObjs;
        public ScrollShop clsScrollShop;
        /// <summary>
        /// False until the first OnAniIn, which uses it to open tab 2 once.
        /// </summary>
        private bool durty;
        public List<GameObject> objKnivesTags;
                
        public GameObject objBell;

        /// <summary>
        /// Last opened tab, reused by later showings and by UpdateList.
        /// </summary>
        private int lastIdx = 2;

        protected override void OnAniIn(Action cb)
        {
            UpdateKnivesTag();

            if (!durty)
            {
                durty = true;
                OnRBtnClick(2);
            }
            else
            {
                OnRBtnClick(lastIdx);
            }
            
            base.OnAniIn(cb);
        }

        protected override void OnAniOut(Action cb)
        {
            base.OnAniOut(cb);
        }

        public override void OnShowMe(AniUI.AniUITag uitag, Action cb = null)
        {
            base.OnShowMe(uitag, cb);
        }

        public void UpdateList()
        {
            OnRBtnClick(lastIdx);
        }

        public void OnRBtnClick(int idx)
        {
            // Sets sibling indices: unselected tabs get 0 to 3 in order, lstObjs[5] gets 4 and the
            // selected tab 5. For idx 2, tabs 0, 1, 3 and 4 take 0 to 3. The method needs six
            // entries in lstObjs and idx from 0 to 4.
            int j = 0;
            for (int i = 0; i < 5; i++)
            {
                if (i == idx)
                {
                    lstObjs[idx].SetSiblingIndex(5);
                }
                else
                {
                    lstObjs[i].SetSiblingIndex(j++);
                }
            }

            lstObjs[5].SetSiblingIndex(4);
            lastIdx = idx;
            clsScrollShop.LoadData(idx);
        }

        public void UpdateKnivesTag()
        {
            for (int i=0;i<objKnivesTags.Count;i++)
            {
                objKnivesTags[i].SetActive(GameManager.Inst.BtnKnivesClsTagShow(i));
            }
        }
        
    }
}
