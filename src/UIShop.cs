/*
 * Shop screen with five category tabs. OnRBtnClick reorders the tab transforms so the selected one
 * is drawn on top, then loads that category into the scroll list. The selected index is kept in
 * lastIdx and reused on later entries and by UpdateList; the first entry opens tab 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShop : AniUI
{
    public List<RectTransform> lstObjs;

    public ScrollShop clsScrollShop;
    /// <summary>
    /// False until the first OnAniIn, which forces tab 2; later entries reopen lastIdx.
    /// </summary>
    private bool durty;
    public List<GameObject> objKnivesTags;

    protected override void OnAniIn(System.Action cb)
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
    protected override void OnAniOut(System.Action cb)
    {
        base.OnAniOut(cb);
    }

    public override void OnShowMe(AniUITag uitag, System.Action cb = null)
    {
        base.OnShowMe(uitag, cb);

    }
    public void UpdateList()
    {
        OnRBtnClick(lastIdx);
    }

    int lastIdx = 2;
    public void OnRBtnClick(int idx)
    {
        int nSib = 0;
        // lstObjs needs at least six entries. The four unselected tabs take sibling positions 0–3
        // in order and the selected tab goes to 5. lstObjs[5] is then moved to 4, so it sits just
        // below the selected tab.
        for(int i = 0; i < 5; i ++)
        {
            if(i == idx)
            {
                lstObjs[idx].SetSiblingIndex(5);
            }
            else
            {
                lstObjs[i].SetSiblingIndex(nSib++);
            }
        }
        lstObjs[5].SetSiblingIndex(4);

        lastIdx = idx;
        clsScrollShop.LoadData(idx);
    }

    public void UpdateKnivesTag()
    {
        for (int i = 0; i < objKnivesTags.Count; i++)
        {
            objKnivesTags[i].SetActive(GameManager.Inst.BtnKnivesClsTagShow(i));
        }
    }
}
