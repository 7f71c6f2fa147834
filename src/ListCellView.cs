/*
 * Scroller cell base that keeps the row data passed to SetData; row views override it to cast and
 * show their own data type.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class ListCellView : EnhancedScrollerCellView {
    protected ListData _data;

    public virtual void SetData(ListData data) {
        _data = data;
    }
}
