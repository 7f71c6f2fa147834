/*
 * Switches the game between screens. Each OnShowUI method sends one AniUI tag to every panel in
 * lstUis, sets whether the target-and-knife objects and the current knife are visible, and
 * sometimes picks a background. Leaving a running game goes through the shared confirm dialog,
 * which acts only when its callback gets 1, and goes through clsUIBossDefeated when that screen is
 * up. Backgrounds live in lstGameBks, where index 4 serves the main menu and any out-of-range
 * scene index.
 */
using System;
using System.Collections.Generic;
using KnifeGo.DBClass;
using UnityEngine;

namespace KnifeGo
{
    public class UIManager : MonoBehaviour
    {
        public UIBossDefeated clsUIBossDefeated;
        public GameObject TargetAndKnife;
        public GameObject CurKnife;
        public List<AniUI> lstUis;
        public List<BgBase> lstGameBks;
        public List<GameObject> lstClickCoinBtnDeny;

        public void OnHideAll()
        {
            // Keeps the main background while every panel gets the UNKNOW tag.
            ShowMainBkgrd();

            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.UNKNOW);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowUIMain()
        {
            // Stops the target's rotation before returning to the main menu.
            GameManager.Inst.clsCircleSpin.RotateStop();
            ShowMainBkgrd();
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.MAIN);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowMainFromGame()
        {
            GameManager.Inst.clsUITopDlg.ShowMe(8,(sel)=>
            {
                if(sel==1)
                {
                    // Saves the classic stage skip point before leaving the game.
                    GameManager.Inst.SaveClassicStageSkipPoint();
                    // When the boss-defeated screen is up, it handles the return itself.
                    if (clsUIBossDefeated.gameObject.activeSelf)
                    {
                        clsUIBossDefeated.BackToUIMain();
                    }
                    else
                    {
                        OnShowUIMain();
                    }
                }
            });
        }

        public void OnShowShopFromGame()
        {
            // Does nothing while any lstClickCoinBtnDeny object is active, or when the shop is
            // already showing.
            for(int i=0;i<lstClickCoinBtnDeny.Count;i++)
            {
                if(lstClickCoinBtnDeny[i].activeSelf)
                {
                    return;
                }
            }

            var obj = lstUis.Find(item => item.eAniUITag.Equals(AniUI.AniUITag.SHOP));
            if(obj!=null && obj.gameObject.activeSelf)
            {
                return;
            }

            // From the main menu the shop opens directly with no confirm dialog; from anywhere
            // else dialog 10 asks first.
            obj = lstUis.Find(item => item.eAniUITag.Equals(AniUI.AniUITag.MAIN));
            if (obj != null && obj.gameObject.activeSelf)
            {
                var clsmain = obj as UIMain;
                clsmain.HideMeDirect();
                OnShowUIShop();
            }
            else
            {
                GameManager.Inst.clsUITopDlg.ShowMe(10, (sel) =>
                {
                    if(sel==1)
                    {
                        if (clsUIBossDefeated.gameObject.activeSelf)
                        {
                            clsUIBossDefeated.BackToUIShop();
                        }
                        else
                        {
                            OnShowUIShop();
                        }
                    }
                });
            }
        }

        public void OnShowUIGame(int bossid,int stage=1)
        {
            // Steps run in this order: analytics, the background for the boss's scene, the GAME
            // tag to every panel, and StartGame last, once the screen is set.
            SDKMgr.Inst.EnterPlay();
            int sceneidx = GameManager.Inst.clsDBTabs.GetBossSceneIdx(bossid);
            ShowGameBkgrd(sceneidx);
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.GAME);
            }

            TargetAndKnife.SetActive(true);
            CurKnife.SetActive(false);
            GameManager.Inst.StartGame(bossid,stage);
        }

        public void OnRestartGame()
        {
            // Boss ids below 10000 restart from the first boss of their block of five, because
            // integer division rounds down: 13 / 5 * 5 = 10. Ids of 10000 and up draw a random
            // classic boss, and negative ids do nothing.
            if (GameManager.Inst.nBossID >= 0 && GameManager.Inst.nBossID < 10000)
            {
                int chapter_id = GameManager.Inst.nBossID / 5 * 5;
                OnShowUIGame(chapter_id, 1);
            }
            else if (GameManager.Inst.nBossID >= 10000)
            {
                int chapter_id = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(true);
                OnShowUIGame(chapter_id, 1);
            }
        }

        public void OnShowUIPlayLost()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.PLAYLOST);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowUIChallengesLost()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_LOST);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }
        public void OnShowUIChallengesVictory()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_WIN);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowUIConfig()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.CONFIG);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowUILeaderboard()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.LEADERBOARD);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
        }

        public void OnShowUIChallengesSel()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_SEL);
            }

            TargetAndKnife.SetActive(false);
            CurKnife.SetActive(false);
            SDKMgr.Inst.EnterChallenges();
        }

        public void OnShowUIShop()
        {
            for (int i = 0; i < lstUis.Count; i++)
            {
                lstUis[i].OnShowMe(AniUI.AniUITag.SHOP);
            }

            TargetAndKnife.SetActive(false);
            // The shop is the only screen that shows the current knife.
            CurKnife.SetActive(true);
            SDKMgr.Inst.EnterShop();
        }

        public void ShowGameBkgrd(int sceneidx)
        {
            // Hides every background, then initialises only the chosen one; an out-of-range index
            // falls back to background 4, so the list needs at least five entries.
            lstGameBks.ForEach(item => { item.gameObject.SetActive(false); });
            if (sceneidx >= 0 && sceneidx < lstGameBks.Count)
            {
                lstGameBks[sceneidx].InitMe();
            }
            else
            {
                lstGameBks[4].InitMe();
            }
        }

        public void ShowMainBkgrd()
        {
            lstGameBks.ForEach(item => { item.gameObject.SetActive(false); });
            lstGameBks[4].InitMe();
        }

        public void BgShake(bool big)
        {
            // Only active backgrounds shake.
            lstGameBks.ForEach(item =>
            {
                if (item.gameObject.activeSelf)
                {
                    if (big)
                    {
                        item.OnShakeBig();
                    }
                    else
                    {
                        item.OnShakeSmall();
                    }
                }
            });
        }

        public void UpdateBtnNoAds()
        {
            // The as cast yields null when the CONFIG panel is missing or is not a UIConfig, and
            // then the update is skipped.
            var cls = lstUis.Find(item => item.eAniUITag.Equals(AniUI.AniUITag.CONFIG)) as UIConfig;
            if(cls!=null)
            {
                cls.UpdateNoAdsBtn();
            }
        }

        public void UpdateShopList()
        {
            var cls = lstUis.Find(item => item.eAniUITag.Equals(AniUI.AniUITag.SHOP)) as UIShop;
            if (cls != null)
            {
                cls.UpdateList();
            }
        }

        public bool IsUIShow(AniUI.AniUITag tag)
        {
            // Returns true only when a panel with this tag exists and is active; the first match
            // decides.
            var obj = lstUis.Find(item => item.eAniUITag.Equals(tag));
            if (obj != null)
            {
                return obj.gameObject.activeSelf;
            }

            return false;
        }
    }
}
