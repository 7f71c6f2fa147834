/*
 * Base cell view for the scroller. It keeps the ListData that each subclass casts and then
 * displays.
 */
using EnhancedUI.EnhancedScroller;
using EnhancedUI;
using UnityEngine.UI;

namespace KnifeGo
{
    public class ListCellView : EnhancedScrollerCellView
    {
        protected ListData _data;

        public virtual void SetData(ListData data)
        {
            _data = data;
        }
    }
}
