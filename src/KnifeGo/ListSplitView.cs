using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

namespace KnifeGo
{
    public class ListSplitView : ListCellView
    {
        public override void SetData(ListData data)
        {
            // this function is called when the cell is initialized or when it
            // recycled and needs to be updated -- include whatever view
            // code is necessary to properly display the data

            base.SetData(data);               // store data

        }

    }
}
