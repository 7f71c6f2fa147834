/*
 * Builds the knife rows for one shop page and feeds them to an EnhancedScroller through its
 * delegate interface. LoadData(idx) tints and titles the page from per-index color and name lists
 * and turns that page's knife list into row data of a single type. It also updates the progress
 * bar and the owned-knife counter, then asks the scroller to reload. The scroller then calls
 * GetNumberOfCells, GetCellViewSize and GetCellView, which read the shared _data list and pick a
 * prefab by each entry's runtime type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using KnifeGo.DBClass;
using UnityEngine.Events;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using EnhancedUI;

namespace KnifeGo {
    public class ScrollShop : MonoBehaviour, IEnhancedScrollerDelegate {
        [Header("List Item Prefabs")]
        public EnhancedScrollerCellView preShopTomatoRowView;
        public EnhancedScrollerCellView preShopChallengesRowView;
        public EnhancedScrollerCellView preShopLevelRowView;
        public EnhancedScrollerCellView preShopADRowView;
        public EnhancedScrollerCellView preShopBuyRowView;
        public EnhancedScrollerCellView preCellViewSplit;

        [Header("About Color")]
        public List<Image> lstNeedChgColorObjs;
        public List<Color> lstKeyColors;
        public List<Color> lstKeyDarkColors;

        [Header("About Text")]
        public List<string> lstEnListName;
        public List<string> lstCnListName;
        public Text txtListName;

        [Header("About Show and Hide")]
        public GameObject objTomatoBtns;
        public GameObject objProgram;

        [Header("Game Prograss")]
        public Text txtTPlayerKnivesCount;
        /// <summary>
        /// Denominator of the owned-knife counter written in LoadData; it is not derived from the
        /// data.
        /// </summary>
        public int nTotalEnableKnives = 54;
        /// <summary>
        /// Width of a full progress bar; UpdatePageProgress scales it by the owned fraction.
        /// </summary>
        public float fFullMaskWidth;
        public RectTransform rctProgressMask;
        public Text txtPageProgress;

        private EnhancedScroller scroller;
        /// <summary>
        /// Rows for the current page, rebuilt by each LoadData and read by all three scroller
        /// callbacks; it is null until the first LoadData, which GetNumberOfCells reports as zero
        /// cells.
        /// </summary>
        private SmallList<ListData> _data;

        /// <summary>
        /// The scroller is looked up on this same GameObject; LoadData skips ReloadData when none
        /// is found.
        /// </summary>
        private void Awake() {
            this.scroller = this.GetComponent<EnhancedScroller>();
        }

        /// <summary>
        /// Registering the delegate makes the scroller call GetNumberOfCells, GetCellViewSize and
        /// GetCellView on this component.
        /// </summary>
        void Start() {
            scroller.Delegate = this;
        }

        void UpdatePageProgress(int c, int m, string s) {
            // fFullMaskWidth * c is a float, so the division keeps fractions: full width 400, c 3
            // and m 12 give 100 and the text "3/12 Knives Unlocked". The mask keeps its current
            // height.
            float fw = this.fFullMaskWidth * c / m;
            this.rctProgressMask.sizeDelta = new Vector2(fw, this.rctProgressMask.rect.height);
            this.txtPageProgress.text = c.ToString() + "/" + m.ToString() + " " + s;
        }

        public void LoadData(int idx) {
            // Counts saved knife entries whose stored value reaches what GetAdKnifeCost returns
            // for that key, shown over nTotalEnableKnives; it reads the whole save, not only this
            // page.
            this.txtTPlayerKnivesCount.text = GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.Count(item => item.Value >= GameManager.Inst.clsDBTabs.GetAdKnifeCost(item.Key)).ToString() + "/" +
                this.nTotalEnableKnives.ToString();

            // idx selects the knife list, colors and title, and the switch below picks the row
            // type from the same idx.
            List<KnivesData> lstKnivesData = GameManager.Inst.clsDBTabs.dicKnivesData[idx];
            this.lstNeedChgColorObjs.ForEach(item => {
                item.color = this.lstKeyColors[idx];
            });
            this.txtListName.color = this.lstKeyDarkColors[idx];
            this.txtPageProgress.color = this.lstKeyDarkColors[idx];

            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel == 0) {
                txtListName.text = this.lstEnListName[idx];
            } else {
                txtListName.text = this.lstCnListName[idx];
            }

            // Only the tomato buttons depend on the page; objProgram is shown on every page.
            if (idx == 0) {
                this.objTomatoBtns.SetActive(true);
                this.objProgram.SetActive(true);
            } else {
                this.objTomatoBtns.SetActive(false);
                this.objProgram.SetActive(true);
            }

            // The list object is reused, and clearing it drops the previous page's rows before
            // this page's rows are added.
            if (_data == null) {
                _data = new SmallList<ListData>();
            }
            _data.Clear();

            // Add Datas
            switch (idx) {
                case 0:
                    int nTomatoOwned = 0;
                    lstKnivesData.ForEach(item => {
                        if (item.cost != -1) {
                            ShopTomatoRowData data = new ShopTomatoRowData();
                            data.nKnifeID = item.id;
                            data.sptKnife = item.spt;
                            data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);

                            // Owned knives show a price of 0 and count toward progress; others
                            // show item.cost.
                            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id)) {
                                data.nNeedTomato = 0;
                                nTomatoOwned++;
                            }
                            else {
                                data.nNeedTomato = item.cost;
                            }
                            data.cKeyColor = this.lstKeyColors[idx];
                            data.cKeyColorEx = this.lstKeyDarkColors[idx];

                            _data.Add(data);
                        }
                    });

                    UpdatePageProgress(nTomatoOwned, _data.Count, "Knives Unlocked");
                    break;

                case 1:
                    int nChallengesOwned = 0;
                    lstKnivesData.ForEach(item => {
                        if (item.cost != -1) {
                            ShopChallengesRowData data = new ShopChallengesRowData();
                            data.nKnifeID = item.id;
                            data.sptKnife = item.spt;
                            // On this page cost holds the boss id that unlocks the knife.
                            data.nNeedBossID = item.cost;

                            // Ownership is tested first, so an owned knife with cost -2 shows as
                            // owned with isDev false; only unowned -2 items get isDev true and no
                            // boss sprite.
                            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id)) {
                                data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
                                data.sptBoss = null;
                                data.isDev = false;
                                nChallengesOwned++;
                            }
                            else if(item.cost == -2) {
                                data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
                                data.sptBoss = null;
                                data.isDev = true;
                            }
                            else {
                                // Remaining unowned knives show the sprite GetBossSprite returns
                                // for the cost value.
                                data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
                                data.sptBoss = GameManager.Inst.clsDBTabs.GetBossSprite(item.cost);
                                data.isDev = false;
                            }
                            data.cKeyColor = this.lstKeyColors[idx];
                            data.cKeyColorEx = this.lstKeyDarkColors[idx];

                            _data.Add(data);
                        }
                    });

                    UpdatePageProgress(nChallengesOwned, _data.Count, "Knives Unlocked");
                    break;

                case 3:
                    int nAdOwned = 0;
                    lstKnivesData.ForEach(item => {
                        if (item.cost != -1) {
                            ShopADRowData data = new ShopADRowData();
                            data.nKnifeID = item.id;
                            data.sptKnife = item.spt;
                            data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);

                            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id)) {
                                // The saved value is compared with cost: cost 5 with saved 3
                                // leaves nNeedAD 2, while saved 5 or more sets -1 and counts the
                                // knife. Being in the dictionary is not enough to count.
                                int nAdsLeft = item.cost - GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives[item.id];
                                if (nAdsLeft > 0) {
                                    data.nNeedAD = nAdsLeft;
                                }
                                else {
                                    data.nNeedAD = -1;
                                    nAdOwned++;
                                }
                            }
                            else {
                                // A knife missing from the save needs the full cost.
                                data.nNeedAD = item.cost;
                            }

                            data.cKeyColor = this.lstKeyColors[idx];
                            data.cKeyColorEx = this.lstKeyDarkColors[idx];
                            _data.Add(data);
                        }
                    });

                    UpdatePageProgress(nAdOwned, _data.Count, "Knives Unlocked");
                    break;

                case 4:
                    int nBuyOwned = 0;
                    lstKnivesData.ForEach(item => {
                        if (item.cost != -1) {
                            ShopBuyRowData data = new ShopBuyRowData();
                            data.nKnifeID = item.id;
                            data.sptKnife = item.spt;
                            data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
                            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id)) {
                                // Owned knives get nMoney 0, and others carry cost as the price.
                                data.nMoney = 0;
                                nBuyOwned++;
                            }
                            else {
                                data.nMoney = item.cost;
                            }
                            data.cKeyColor = this.lstKeyColors[idx];
                            data.cKeyColorEx = this.lstKeyDarkColors[idx];
                            _data.Add(data);
                        }
                    });

                    UpdatePageProgress(nBuyOwned, _data.Count, "Knives Acquired");
                    break;

                default:
                    int nLevelOwned = 0;
                    lstKnivesData.ForEach(item => {
                        if (item.cost != -1) {
                            ShopLevelRowData data = new ShopLevelRowData();
                            data.nKnifeID = item.id;
                            data.sptKnife = item.spt;
                            data.sComment = GameManager.Inst.clsDBTabs.GetKnifeInfo(item.id, GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel);
                            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id)) {
                                // On this page -1 marks an owned knife, while the tomato and buy
                                // pages use 0.
                                data.nNeedLevelID = -1;
                                nLevelOwned++;
                            }
                            else {
                                data.nNeedLevelID = item.cost;
                            }
                            data.cKeyColor = this.lstKeyColors[idx];
                            data.cKeyColorEx = this.lstKeyDarkColors[idx];
                            _data.Add(data);
                        }
                    });

                    // This page's label reports cleared stages from the same owned count.
                    UpdatePageProgress(nLevelOwned, _data.Count, "Stages Cleared");
                    break;
            }

            // ReloadData makes the scroller query the callbacks below again for the new rows.
            if(scroller != null) {
                scroller.ReloadData();
            }
        }

        #region EnhancedScroller Handlers

        /// <summary>
        /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <returns>The number of cells</returns>
        public int GetNumberOfCells(EnhancedScroller scroller) {
            if (this._data == null) {
                return 0;
            }
            return this._data.Count;
        }

        /// <summary>
        /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
        /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
        /// cell size will be the width.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <returns>The size of the cell</returns>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            // All five row types share one height, and any other entry type, such as a split
            // entry, gets 5.
            if (this._data[dataIndex] is ShopTomatoRowData) return 168f;
            if (this._data[dataIndex] is ShopChallengesRowData) return 168f;
            if (this._data[dataIndex] is ShopLevelRowData) return 168f;
            if (this._data[dataIndex] is ShopADRowData) return 168f;
            if (this._data[dataIndex] is ShopBuyRowData) return 168f;

            return 5f;
        }

        /// <summary>
        /// Gets the cell to be displayed. You can have numerous cell types, allowing variability in cell sizes
        /// </summary>
        /// <param name="scroller">The scroller asking for the cell</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
        /// <returns>The cell for the scroller to use</returns>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            ListCellView cellView;
            // The type checks use the same types as GetCellViewSize, so each entry gets the prefab
            // that matches the size reported for it. The view is requested from the scroller by
            // prefab and named with the knife id for the hierarchy.
            if (this._data[dataIndex] is ShopTomatoRowData) {
                cellView = scroller.GetCellView(this.preShopTomatoRowView) as ListShopTomatoRowView;
                cellView.name = "[ShopRow] " + (this._data[dataIndex] as ShopTomatoRowData).nKnifeID;
            }
            else if (this._data[dataIndex] is ShopChallengesRowData) {
                cellView = scroller.GetCellView(this.preShopChallengesRowView) as ListShopChallengesRowView;
                cellView.name = "[ChallengesRow] " + (this._data[dataIndex] as ShopChallengesRowData).nKnifeID;
            }
            else if (this._data[dataIndex] is ShopLevelRowData) {
                cellView = scroller.GetCellView(this.preShopLevelRowView) as ListShopLevelRowView;
                cellView.name = "[LevelRow] " + (this._data[dataIndex] as ShopLevelRowData).nKnifeID;
            }
            else if (this._data[dataIndex] is ShopADRowData) {
                cellView = scroller.GetCellView(this.preShopADRowView) as ListShopADRowView;
                cellView.name = "[ADRow] " + (this._data[dataIndex] as ShopADRowData).nKnifeID;
            }
            else if (this._data[dataIndex] is ShopBuyRowData) {
                cellView = scroller.GetCellView(this.preShopBuyRowView) as ListShopBuyRowView;
                cellView.name = "[BuyRow] " + (this._data[dataIndex] as ShopBuyRowData).nKnifeID;
            }
            else {
                // Any entry that is none of the five row types is shown with the split prefab.
                cellView = scroller.GetCellView(this.preCellViewSplit) as ListSplitView;
                cellView.name = "[Split]";
            }

            // Update the cell
            cellView.SetData(this._data[dataIndex]);
            return cellView;
        }
        #endregion
    }
}
