using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;

namespace KnifeGo
{

    public class ScrollChallenges : MonoBehaviour, IEnhancedScrollerDelegate
    {
        [Header("List Item Prefabs")]
        public EnhancedScrollerCellView preCellViewRow;
        public EnhancedScrollerCellView preCellViewSplit;

        private EnhancedScroller scroller;

        private SmallList<ListData> _data;

        private void Awake()
        {
            // get the current instance of the scroller component
            scroller = GetComponent<EnhancedScroller>();
        }

        private void Start()
        {
            // set the delegate of the scroller to this instance,
            // which should be the MonoBehaviour that implements
            // the Enhanced Scroller's delegate methods        
            scroller.Delegate = this;
        }

        public void LoadData()
        {
            if (_data == null)
            {
                _data = new SmallList<ListData>();
            }
            _data.Clear();

            GameManager.Inst.clsDBTabs.GetBossDatas().ForEach(item =>
            {
                if(item.id >= 0 && item.id < 10000 && (item.id % 5 == 0))
                {
                    ChallengesRowData newData = new ChallengesRowData();
                    newData.nBossId = item.id;
                    newData.sEnName = item.en_name;
                    newData.sCnName = item.cn_name;
                    newData.sptHeadIcon = GameManager.Inst.clsDBTabs.GetBossSprite(item.id);
                    newData.nBkIdx = item.scene_idx;
                    newData.nCdTime = 28800;

                    _data.Add(newData);
                }

            });

            if (scroller != null)
            {
                scroller.ReloadData();
            }
        }

        /// <summary>
        /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <returns>The number of cells</returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            if(_data == null)
            {
                return 0;
            }
            else
            {
                return _data.Count;
            }
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // challenge rows are 196 pixels tall, split rows are 5 pixels tall
            if(_data[dataIndex] is ChallengesRowData)
            {
                return 196;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
        /// Some examples of this would be headers, footers, and other grouping cells.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
        /// <returns>The cell for the scroller to use</returns>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            ListCellView cellView;
            if(_data[dataIndex] is ChallengesRowData)
            {
                cellView = scroller.GetCellView(preCellViewRow) as ListChallengesRowView;
                cellView.name = "[ChallengesRowData] " + (_data[dataIndex] as ChallengesRowData).sEnName;
            }
            else
            {
                cellView = scroller.GetCellView(preCellViewSplit) as ListSplitView;
                cellView.name = "[Split]";
            }
            cellView.SetData(_data[dataIndex]);

            return cellView;
        }
    }
}
