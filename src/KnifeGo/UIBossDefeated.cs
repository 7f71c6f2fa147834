/*
 * Runs the boss-defeated panel. On showing, it colors or grays each heart-purchase button by apple
 * balance and heart state, then advances a boss-defeat counter kept as text under "BossDefeated"
 * in the save data's misc dictionary and animates a progress bar to match. When the counter
 * reaches nBossDefeated, a random reward is added to the data, the counter resets to "0", a second
 * bar fills, the chest opens and the shown balance is refreshed. A purchase or watched ad ticks
 * its button and grays every button, so one option is taken per showing. Leaving plays the out
 * animation and runs the chosen destination one second later through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIBossDefeated : MonoBehaviour
    {
        public Animator aniBossDefeated;
        public UIGroup clsUIGroup;

        public Color cGray;
        public Color cGrayBtnBk;
        public Color cHeart;
        public Color cAdsHeart;
        public Color cAdsBtnName;
        public Color cAdsBtnFee;
        public Sprite sptColorFeeIcon;
        public Sprite sptGrayFeeIcon;

        /// <summary>
        /// The lst* lists are parallel and indexed by button. Index 2 is the full-heart purchase,
        /// index 3 is the ad option whose tick both ad handlers share, and 0 and 1 buy two hearts
        /// and one heart.
        /// </summary>
        public List<Text> lstBtnName;
        public List<Color> lstColorBtnBk;
        public List<int> lstFee;
        public List<Text> lstTextFee;
        public List<Button> lstBtns;
        public List<Image> lstImgBtnBk;
        public List<Image> lstImgHeart;
        public List<Image> lstImgFeeIcon;
        public List<GameObject> lstObjTick;

        /// <summary>
        /// Number of boss defeats that fills the bar and triggers the chest reward; the bar grows
        /// rectProgressMask width / nBossDefeated per defeat.
        /// </summary>
        public int nBossDefeated = 20; // 滿這個BOSS数會有大宝箱獎勵
        /// <summary>
        /// Inclusive bounds of the chest reward; ProgressChg draws from Random.Range(nMinReward,
        /// nMaxReward + 1) so nMaxReward itself can come up.
        /// </summary>
        public int nMinReward = 200;
        public int nMaxReward = 400;
        public RectTransform rectProgressMask;
        public RectTransform rectProgress0;
        public RectTransform rectProgress1;
        public float fProgressDelay = 0.4f;
        public Text txtReward;
        public Image imgRewardIcon;
        public GameObject objHandDir;
        public GameObject objFlowLight;
        public Animator aniTreasureChest;

        /// <summary>
        /// Triggers the in animation before the panel object is activated, and starts the progress
        /// update after fProgressDelay so the bar moves once the panel is visible.
        /// </summary>
        public void ShowMe()
        {
            aniBossDefeated.SetTrigger("OnAniIn");
            objHandDir.SetActive(false);
            GameManager.Inst.PlaySnd(32);
            gameObject.SetActive(true);
            clsUIGroup.OnGroupShow();
            GameManager.Inst.ClearExtraHeart();
            // Button rules: the full-heart button (2) stays gray when hearts are already full even
            // if affordable, and the ad button (3) is colored even without enough apples. For
            // example, with 50 apples and fees 30, 80, 100, 0, buttons 0 and 3 are colored and
            // buttons 1 and 2 are gray.
            for (int i = 0; i < lstBtns.Count; i++)
            {
                if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nApple >= lstFee[i])
                {
                    if (i == 2)
                    {
                        if (GameManager.Inst.IsHeartFull()) GrayBtn(i);
                        else ColorBtn(i);
                    }
                    else ColorBtn(i);
                }
                else if (i == 3) ColorBtn(i);
                else GrayBtn(i);

                // A zero fee leaves the fee text as set in the scene instead of showing "0".
                if (lstFee[i] != 0) lstTextFee[i].text = lstFee[i].ToString();

                lstObjTick[i].SetActive(false);
            }

            // The reward text stays hidden until AddCoin reveals it, and DoProgressFull replaces
            // the placeholder only when the bar fills.
            txtReward.text = "+???";
            txtReward.gameObject.SetActive(false);
            Invoke("UpdateProgress", fProgressDelay);
        }

        /// <summary>
        /// The three exits share HideMe for the out animation and sound, then wait one second
        /// before the Do* step deactivates the panel and opens the next screen.
        /// </summary>
        public void OnNext()
        {
            HideMe();
            Invoke("DoNext", 1);
        }

        public void BackToUIMain()
        {
            HideMe();
            Invoke("DoBackToUIMain", 1);
        }

        public void BackToUIShop()
        {
            HideMe();
            Invoke("DoBackToUIShop", 1);
        }

        private void HideMe()
        {
            aniBossDefeated.SetTrigger("OnAniOut");
            aniTreasureChest.gameObject.SetActive(false);
            GameManager.Inst.PlaySnd(33);
            clsUIGroup.OnGroupHide();
        }

        private void DoNext()
        {
            DoHideMe();
            GameManager.Inst.DoNextStageFromBossDefeated();
        }

        private void DoBackToUIMain()
        {
            DoHideMe();
            GameManager.Inst.clsUIManager.OnShowUIMain();
        }

        private void DoBackToUIShop()
        {
            DoHideMe();
            GameManager.Inst.clsUIManager.OnShowUIShop();
        }

        /// <summary>
        /// Restores the hand hint hidden in ShowMe and refreshes the shown balance in its default
        /// mode.
        /// </summary>
        private void DoHideMe()
        {
            objHandDir.SetActive(true);
            gameObject.SetActive(false);
            GameManager.Inst.UpdateTomatoOnlyShow(true);
        }

        public void OnAdsHeartFull()
        {
            // The reward is applied only when the callback reports success; a skipped or failed
            // video leaves the buttons as they were.
            SDKMgr.Inst.ShowVideoHeartFullFromBossDefeated((bool s) =>
            {
                if (s)
                {
                    lstObjTick[3].SetActive(true);
                    AllBtnDeny();
                    GameManager.Inst.FullHeart();
                    SDKMgr.Inst.BossDefeatedHeartAds();
                }
            });
        }

        public void OnAdsHeartOne()
        {
            SDKMgr.Inst.ShowVideoHeartMaxOneFromBossDefeated((bool s) =>
            {
                if (s)
                {
                    lstObjTick[3].SetActive(true);
                    AllBtnDeny();
                    GameManager.Inst.AddExtraHeartOne();
                    SDKMgr.Inst.BossDefeatedHeartAds();
                }
            });
        }

        /// <summary>
        /// The fee is deducted by passing its negative to AddApple. The button was only
        /// interactable if the balance covered lstFee[2].
        /// </summary>
        public void OnBuyHeartFull()
        {
            lstObjTick[2].SetActive(true);
            AllBtnDeny();
            GameManager.Inst.FullHeart();
            GameManager.Inst.AddApple(-lstFee[2], false);
            SDKMgr.Inst.BossDefeatedFullHeart();
        }

        public void OnBuyHeartOne()
        {
            lstObjTick[1].SetActive(true);
            AllBtnDeny();
            GameManager.Inst.AddExtraHeartOne();
            GameManager.Inst.AddApple(-lstFee[1], false);
            SDKMgr.Inst.BossDefeated1Heart();
        }

        public void OnBuyHeartTwo()
        {
            lstObjTick[0].SetActive(true);
            AllBtnDeny();
            GameManager.Inst.AddExtraHeartTwo();
            GameManager.Inst.AddApple(-lstFee[0], false);
            SDKMgr.Inst.BossDefeated2Heart();
        }

        /// <summary>
        /// Grays every button so that after one purchase or ad no other option can be pressed in
        /// this showing.
        /// </summary>
        private void AllBtnDeny()
        {
            for (int i = 0; i < lstBtns.Count; i++)
                GrayBtn(i);
        }

        /// <summary>
        /// The ad button (3) uses its own palette and tints its fee icon; the others swap to the
        /// colored fee sprite. Both this method and GrayBtn set objFlowLight, so after the ShowMe
        /// loop its state follows the last index processed.
        /// </summary>
        private void ColorBtn(int idx)
        {
            lstImgBtnBk[idx].color = lstColorBtnBk[idx];

            if (idx == 3)
            {
                lstBtnName[idx].color = cAdsBtnName;
                lstTextFee[idx].color = cAdsBtnFee;
                lstImgFeeIcon[idx].color = lstColorBtnBk[idx];
                lstImgHeart[idx].color = cAdsHeart;
            }
            else
            {
                lstBtnName[idx].color = Color.white;
                lstTextFee[idx].color = Color.white;
                lstImgFeeIcon[idx].sprite = sptColorFeeIcon;
                lstImgHeart[idx].color = cHeart;
            }

            lstBtns[idx].interactable = true;
            objFlowLight.SetActive(true);
        }

        private void GrayBtn(int idx)
        {
            lstBtnName[idx].color = cGray;
            lstImgBtnBk[idx].color = cGrayBtnBk;
            lstImgHeart[idx].color = cGray;
            lstTextFee[idx].color = cGray;

            if (idx == 3) lstImgFeeIcon[idx].color = cGrayBtnBk;
            else lstImgFeeIcon[idx].sprite = sptGrayFeeIcon;

            lstBtns[idx].interactable = false;
            objFlowLight.SetActive(false);
        }

        /// <summary>
        /// Sizes both bars to the stored count without animation, then lets ProgressChg animate bar
        /// 0 one step further. If the misc dictionary is null, the counter is skipped and only the
        /// chest is shown.
        /// </summary>
        private void UpdateProgress()
        {
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc != null)
            {
                // 累積BOSS被打敗次數，到進度條跑滿後歸0
                if (!GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("BossDefeated"))
                    GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"] = "0";

                // Example: mask width 400, nBossDefeated 20, stored "5" gives w = 20 × 5 = 100,
                // and ProgressChg then animates bar 0 to 120 for bdc 6.
                int val = int.Parse(GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"]);
                float w = (rectProgressMask.rect.width / nBossDefeated) * val;
                rectProgress0.sizeDelta = new Vector2(w, rectProgress0.rect.height);
                rectProgress1.sizeDelta = new Vector2(w, rectProgress1.rect.height);

                StartCoroutine(ProgressChg(0.2f, val + 1)); // 被打敗BOSS次數+1，進度條+1
            }

            aniTreasureChest.gameObject.SetActive(true);
        }

        /// <summary>
        /// bdc is the new defeat count. The reward is rolled on every call but added to the data
        /// only when bdc reaches nBossDefeated, which happens before the bar animation. For
        /// example, a stored value of 19 gives bdc 20, which pays out and resets the stored counter
        /// to "0".
        /// </summary>
        private IEnumerator ProgressChg(float t, int bdc)
        {
            int coin = Random.Range(nMinReward, nMaxReward + 1);
            if (bdc >= nBossDefeated)
                GameManager.Inst.AddTomatoOnlyData(coin);

            float dt = 0;
            float w = (rectProgressMask.rect.width / nBossDefeated) * bdc;
            Vector2 frm = rectProgress0.sizeDelta;
            Vector2 to = new Vector2(w, rectProgress0.rect.height);
            // Lerps over t seconds by frame time, then sets the exact target, because dt rarely
            // lands exactly on t.
            while (dt < t)
            {
                rectProgress0.sizeDelta = Vector2.Lerp(frm, to, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }
            rectProgress0.sizeDelta = to;

            if (bdc >= nBossDefeated)
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"] = "0";
                DoProgressFull(coin);
            }
            else
            {
                GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["BossDefeated"] = bdc.ToString();
            }
        }

        private void DoProgressFull(int coin)
        {
            txtReward.text = "+" + coin.ToString();
            StartCoroutine(ProgressFull(0.5f, coin));
        }

        /// <summary>
        /// Fills bar 1 to the full mask width over t seconds and only then opens the chest, so the
        /// reward follows the full bar.
        /// </summary>
        private IEnumerator ProgressFull(float t, int coin)
        {
            float dt = 0;
            Vector2 frm = rectProgress1.sizeDelta;
            Vector2 to = new Vector2(rectProgressMask.rect.width, rectProgress0.rect.height);
            while (dt < t)
            {
                rectProgress1.sizeDelta = Vector2.Lerp(frm, to, dt / t);
                dt += Time.deltaTime;
                yield return null;
            }
            rectProgress1.sizeDelta = to;
            DoReward(coin);
        }

        private void DoReward(int coin)
        {
            aniTreasureChest.SetTrigger("OnOpen");
            GameManager.Inst.PlaySnd(transform, 34, 3, 1, 0);

            StartCoroutine(AddCoin(1, coin));
        }

        /// <summary>
        /// Waits t seconds after the chest opens, then refreshes the shown balance with false,
        /// which already includes the reward added in ProgressChg, and reveals the reward text. The
        /// chest closes one second later.
        /// </summary>
        private IEnumerator AddCoin(float t, int coin)
        {
            float dt = 0;
            while (dt < t)
            {
                dt += Time.deltaTime;
                yield return null;
            }
            GameManager.Inst.PlaySnd(36);
            GameManager.Inst.UpdateTomatoOnlyShow(false);
            txtReward.gameObject.SetActive(true);

            Invoke("CloseTreasureChest", 1);
        }

        private void CloseTreasureChest()
        {
            aniTreasureChest.SetTrigger("OnClose");
            GameManager.Inst.PlaySnd(35);
        }
    }
}
