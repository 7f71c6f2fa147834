// Stand-in for the EnhancedScroller plug-in (EnhancedUI): ReloadData asks the delegate for the
// number of cells and builds every cell as a child of the scroller's container, in order.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
    /// <summary>A growable list, as the plug-in's SmallList.</summary>
    public class SmallList<T>
    {
        readonly List<T> items = new List<T>();
        public int Count => items.Count;
        public T this[int i] { get => items[i]; set => items[i] = value; }
        public void Add(T item) => items.Add(item);
        public void Clear() => items.Clear();
    }
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [HideInInspector] public int cellIndex;
        [HideInInspector] public int dataIndex;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        /// <summary>The object the cells are built under (the scroll rect's content).</summary>
        public Transform container;
        readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();

        IEnhancedScrollerDelegate scrollerDelegate;
        bool reloadData;

        /// <summary>Setting the delegate reloads the cells on the next update.</summary>
        public IEnhancedScrollerDelegate Delegate { get => scrollerDelegate; set { scrollerDelegate = value; reloadData = true; } }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var parent = container != null ? container : transform;
            var cell = Instantiate(cellPrefab.gameObject, parent).GetComponent<EnhancedScrollerCellView>();
            cell.gameObject.SetActive(true);
            return cell;
        }

        void Update()
        {
            if (reloadData) ReloadData();
        }

        public void ReloadData()
        {
            reloadData = false;
            foreach (var c in cells) if (c != null) { c.transform.SetParent(null); Destroy(c.gameObject); }
            cells.Clear();
            if (Delegate == null) return;
            int n = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < n; i++)
            {
                Delegate.GetCellViewSize(this, i);
                var cell = Delegate.GetCellView(this, i, i);
                cell.dataIndex = i;
                cell.cellIndex = i;
                cells.Add(cell);
            }
        }
    }
}
